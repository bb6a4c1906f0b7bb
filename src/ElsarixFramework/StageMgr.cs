using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// Makes each stage once, from its view, under the canvas that UIBUilderInfo names for it (at
	/// the scene's root when it names none), and keeps the current stage and the popups opened
	/// over it. Popups close in the reverse order of their opening, but for one that closes itself
	/// from its own button; each answers its own callback. Every frame the loop of each active stage
	/// runs.
	/// </summary>
	public class StageMgr : MonoSingleton<StageMgr>
	{
		/// <summary>
		/// The loading indicator shows while either layer asks for it: Server with the BMO
		/// animation, UI with a blank blocker.
		/// </summary>
		public enum LoadingIndicatorLayer
		{
			Server,
			UI,
		}

		private class Popup
		{
			public Stage m_stage;
			public Hashtable m_hash;
			public Action<string> m_callback;
		}

		private Dictionary<string, Stage> m_dicStage = new Dictionary<string, Stage>();
		private List<Popup> m_listPopup = new List<Popup>();
		private string m_strCurStage = string.Empty;
		private string m_strPrevPopup = string.Empty;
		private bool m_bOpeningPopup = false;
		private Stage m_clickStage = null;
		private Material m_BMOGameMaterial = null;

		public string CurStageName
		{
			get { return m_strCurStage; }
		}

		/// <summary>
		/// The popup on top, or string.Empty when none is open.
		/// </summary>
		public string CurPopupName
		{
			get { return (m_listPopup.Count > 0) ? m_listPopup[m_listPopup.Count - 1].m_stage.stageName : string.Empty; }
		}

		/// <summary>
		/// The popup closed last.
		/// </summary>
		public string PrevPopupName
		{
			get { return m_strPrevPopup; }
		}

		void Update()
		{
			foreach (Stage stage in new List<Stage>(m_dicStage.Values))
			{
				if (stage != null && stage.gameObject.activeInHierarchy)
					stage.loop();
			}
		}

		#region Stage
		/// <summary>
		/// The stage's object, made (hidden) if it was not made yet; null when it has no view, or
		/// while the canvas it goes on is not made (its UI is not loaded yet).
		/// </summary>
		public GameObject GetStageObj(string name)
		{
			bool made = IsMade(name);
			string canvas = UIBUilderInfo.GetCanvasNameOfStage(name);
			if (!made && canvas != string.Empty && BuildUI.Instance.GetCanvas(canvas) == null)
				return null;
			Stage stage = GetStage(name);
			if (stage == null)
				return null;
			if (!made)
				stage.gameObject.SetActive(false);
			return stage.gameObject;
		}

		/// <summary>
		/// Hides the current stage and shows this one.
		/// </summary>
		public void SetCurStage(string name)
		{
			Stage stage = GetStage(name);
			if (stage == null)
				return;

			Stage cur = IsMade(m_strCurStage) ? m_dicStage[m_strCurStage] : null;
			if (cur != null && cur != stage && !IsPopupOpen(cur))
				cur.gameObject.SetActive(false);

			m_strCurStage = name;
			stage.gameObject.SetActive(true);
			stage.OnStageActivated();
		}

		/// <summary>
		/// Forgets a stage whose object is destroyed.
		/// </summary>
		public void UnRegStage(string name)
		{
			Stage stage;
			if (!m_dicStage.TryGetValue(name, out stage))
				return;
			m_dicStage.Remove(name);
			m_listPopup.RemoveAll(p => p.m_stage == stage || p.m_stage == null);
		}

		private bool IsMade(string name)
		{
			Stage stage;
			return m_dicStage.TryGetValue(name, out stage) && stage != null;
		}

		private Stage GetStage(string name)
		{
			if (IsMade(name))
				return m_dicStage[name];

			GameObject prefab = BuildUI.Instance.LoadPrefabFromListOrAB(name, name);
			if (prefab == null)
				return null;
			GameObject go = Instantiate(prefab) as GameObject;
			go.name = name;
			Canvas canvas = BuildUI.Instance.GetCanvas(UIBUilderInfo.GetCanvasNameOfStage(name));
			if (canvas != null)
				Radical.SetParent(go.transform, canvas.gameObject);

			Stage stage = go.GetComponent<Stage>();
			if (stage == null)
			{
				CLog.LogError("The view of " + name + " holds no stage");
				Destroy(go);
				return null;
			}
			m_dicStage[name] = stage;
			stage.SetProperty(name);
			return stage;
		}
		#endregion

		#region Popup
		/// <summary>
		/// Shows the popup over the others and hands it the arguments and the callback it answers.
		/// With toFront it comes before the other stages of its canvas.
		/// </summary>
		public void OpenPopup(string name, Hashtable hash, Action<string> callback, bool toFront = true)
		{
			Stage stage = GetStage(name);
			if (stage == null)
				return;

			m_bOpeningPopup = true;
			m_listPopup.Add(new Popup { m_stage = stage, m_hash = hash, m_callback = callback });
			stage.gameObject.SetActive(true);
			if (toFront)
				stage.transform.SetAsLastSibling();
			stage.PopupCallback = callback;
			try
			{
				stage.OnPopupOpened(hash, callback);
			}
			finally
			{
				m_bOpeningPopup = false;
			}
		}

		/// <summary>
		/// Closes the popup on top, or the popup whose own button is being clicked, under those
		/// that its click opened. A popup opened again over itself shows its earlier opening
		/// again. When the last popup closes and activateStage is set, the current stage is
		/// activated again; with resetCanvas a popup canvas left with no stage showing goes back
		/// behind the others.
		/// </summary>
		public void CloseCurPopup(bool activateStage = true, bool resetCanvas = true)
		{
			if (m_listPopup.Count == 0)
				return;

			int index = m_listPopup.FindLastIndex(p => m_clickStage != null && p.m_stage == m_clickStage);
			if (index < 0)
				index = m_listPopup.Count - 1;
			Popup closing = m_listPopup[index];
			m_listPopup.RemoveAt(index);
			m_strPrevPopup = closing.m_stage.stageName;
			HidePopup(closing.m_stage, resetCanvas);

			if (m_listPopup.Count == 0 && activateStage)
				ActivateCurStage();
		}

		/// <summary>
		/// Closes every popup, the top one first.
		/// </summary>
		public void CloseAllPopup(bool activateStage = true)
		{
			if (m_listPopup.Count == 0)
				return;

			while (m_listPopup.Count > 0)
			{
				Popup top = m_listPopup[m_listPopup.Count - 1];
				m_listPopup.RemoveAt(m_listPopup.Count - 1);
				m_strPrevPopup = top.m_stage.stageName;
				if (!IsPopupOpen(top.m_stage))
					HidePopup(top.m_stage, true);
			}

			if (activateStage)
				ActivateCurStage();
		}

		/// <summary>
		/// Hands a click of one of the stage's buttons to the stage.
		/// </summary>
		internal void OnStageClick(Stage stage, GameObject go)
		{
			m_clickStage = stage;
			try
			{
				stage.OnBtnClickEvent(go);
			}
			finally
			{
				m_clickStage = null;
			}
		}

		/// <summary>
		/// False only while a popup is being opened.
		/// </summary>
		public bool IsEndPopupOpen()
		{
			return !m_bOpeningPopup;
		}

		private bool IsPopupOpen(Stage stage)
		{
			return m_listPopup.Exists(p => p.m_stage == stage);
		}

		private void HidePopup(Stage stage, bool resetCanvas)
		{
			if (stage == null)
				return;

			Popup again = m_listPopup.FindLast(p => p.m_stage == stage);
			if (again != null)
			{
				stage.PopupCallback = again.m_callback;
				stage.OnPopupOpened(again.m_hash, again.m_callback);
				return;
			}

			if (stage.stageName != m_strCurStage)
				stage.gameObject.SetActive(false);

			if (resetCanvas && stage.transform.parent != null)
			{
				Canvas canvas = stage.transform.parent.GetComponent<Canvas>();
				if (canvas != null && canvas.sortingOrder > 0 && !HasShownStage(canvas.transform))
					canvas.sortingOrder = -999;
			}
		}

		private bool HasShownStage(Transform canvas)
		{
			foreach (Stage stage in m_dicStage.Values)
			{
				if (stage != null && stage.transform.parent == canvas && stage.gameObject.activeSelf)
					return true;
			}
			return false;
		}

		private void ActivateCurStage()
		{
			if (!IsMade(m_strCurStage))
				return;
			Stage cur = m_dicStage[m_strCurStage];
			if (cur.gameObject.activeSelf)
				cur.OnStageActivated();
		}
		#endregion

		#region Loading indicator
		public void SetLoadingIndicator(bool active, LoadingIndicatorLayer layer = LoadingIndicatorLayer.Server)
		{
			GameObject go = GetStageObj(GameDefine.StageLoadingIndicatorName);
			if (go == null)
				return;
			go.GetComponent<StageLoadingIndicator>().SetLoadingImage(active,
				(layer == LoadingIndicatorLayer.Server) ? StageLoadingIndicator.LoadingType.BMO : StageLoadingIndicator.LoadingType.Blank);
		}
		#endregion

		/// <summary>
		/// The material that BMO episodes put on the run's objects (a blank placeholder).
		/// </summary>
		public Material LoadBMOGameMaterial()
		{
			if (m_BMOGameMaterial == null)
				m_BMOGameMaterial = Resources.Load<Material>("BMOGameMaterial");
			return m_BMOGameMaterial;
		}
	}
}
