using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElsarixFramework
{
	/// <summary>
	/// Makes the UI canvases and loads the views. A view named N is read from
	/// Resources/UI/N (Assets/Resources/UI/N.prefab) and kept in a list, so each is read once.
	/// </summary>
	public class BuildUI
	{
		public const string ViewFolder = "UI/";

		private static BuildUI m_instance = null;

		public static BuildUI Instance
		{
			get
			{
				if (m_instance == null)
					m_instance = new BuildUI();
				return m_instance;
			}
		}

		private Dictionary<string, Canvas> m_dicCanvas = new Dictionary<string, Canvas>();
		private Dictionary<string, GameObject> m_dicPrefab = new Dictionary<string, GameObject>();

		#region Canvas
		/// <summary>
		/// A canvas of that name already made, or in the scene, is kept as it is.
		/// </summary>
		public Canvas CreateCanvas(string name, RenderMode renderMode, Camera camera, int sortingOrder, CanvasScaler.ScaleMode scaleMode, Vector2 referenceResolution, CanvasScaler.ScreenMatchMode matchMode, float matchWidthOrHeight)
		{
			Canvas canvas = GetCanvas(name);
			if (canvas != null)
				return canvas;

			GameObject go = new GameObject(name);
			canvas = go.AddComponent<Canvas>();
			canvas.renderMode = renderMode;
			canvas.worldCamera = camera;
			canvas.sortingOrder = sortingOrder;
			CanvasScaler scaler = go.AddComponent<CanvasScaler>();
			scaler.uiScaleMode = scaleMode;
			scaler.referenceResolution = referenceResolution;
			scaler.screenMatchMode = matchMode;
			scaler.matchWidthOrHeight = matchWidthOrHeight;
			m_dicCanvas[name] = canvas;
			return canvas;
		}

		/// <summary>
		/// A canvas made here, else the scene's object of that name; null if there is none.
		/// </summary>
		public Canvas GetCanvas(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Canvas canvas;
			if (m_dicCanvas.TryGetValue(name, out canvas) && canvas != null)
				return canvas;
			GameObject go = GameObject.Find(name);
			canvas = (go != null) ? go.GetComponent<Canvas>() : null;
			if (canvas != null)
				m_dicCanvas[name] = canvas;
			return canvas;
		}

		/// <summary>
		/// Puts the stage's canvas at the sort order its name gives (popup canvases are made at
		/// -999, behind the rest, until a stage on them shows), and with toFront the stage before
		/// the others on its canvas.
		/// </summary>
		public void SetCanvasSortOder(string stageName, bool toFront = true)
		{
			string canvasName = UIBUilderInfo.GetCanvasNameOfStage(stageName);
			Canvas canvas = GetCanvas(canvasName);
			if (canvas == null)
				return;
			canvas.sortingOrder = UIBUilderInfo.GetCanvasSortOrderFromName(canvasName);

			GameObject stage = MonoSingleton<StageMgr>.instance.GetStageObj(stageName);
			if (toFront && stage != null)
				stage.transform.SetAsLastSibling();
		}
		#endregion

		#region View
		/// <summary>
		/// The view, from the list or read from Resources; scriptName is the component its root
		/// carries. With addToList false a view not yet read is not kept.
		/// </summary>
		public GameObject LoadPrefabFromListOrAB(string prefabName, string scriptName = null, bool addToList = true)
		{
			GameObject prefab;
			if (m_dicPrefab.TryGetValue(prefabName, out prefab) && prefab != null)
				return prefab;

			prefab = Resources.Load<GameObject>(ViewFolder + prefabName);
			if (prefab == null)
			{
				CLog.LogError("Invalid prefab: " + prefabName);
				return null;
			}
			if (addToList)
				m_dicPrefab[prefabName] = prefab;
			return prefab;
		}

		/// <summary>
		/// Makes the view and puts it under the canvas of that name; the inspector fields of its
		/// root's components are bound as a stage's are.
		/// </summary>
		public GameObject LoadAndAttachPrefab(string prefabName, string scriptName, bool addToList, string canvasName)
		{
			GameObject prefab = LoadPrefabFromListOrAB(prefabName, scriptName, addToList);
			if (prefab == null)
				return null;
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			go.name = prefabName;
			Canvas canvas = GetCanvas(canvasName);
			if (canvas != null)
				Radical.SetParent(go.transform, canvas.gameObject);
			foreach (MonoBehaviour component in go.GetComponents<MonoBehaviour>())
				Stage.BindView(component, null, null);
			return go;
		}
		#endregion
	}
}
