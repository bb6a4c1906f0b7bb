using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElsarixFramework
{
	/// <summary>
	/// A screen or popup, made by StageMgr from its view. Before init it binds each sp_ member, and
	/// each inspector field (public or [SerializeField]) of a GameObject or component type left
	/// unset, to the object of that name in its view, and hands each button's click to
	/// OnBtnClickEvent with the button's GameObject. StageMgr runs loop every frame while the stage
	/// is active.
	/// </summary>
	public class Stage : MonoBehaviour
	{
		/// <summary>
		/// The name StageMgr keeps the stage under.
		/// </summary>
		public string stageName = string.Empty;

		/// <summary>
		/// The callback of the popup's opening, which StageMgr.OpenPopup hands it; the popup answers
		/// through it.
		/// </summary>
		protected internal Action<string> PopupCallback;

		#region StageMgr
		/// <summary>
		/// Called once, after StageMgr has named and placed the stage.
		/// </summary>
		internal void SetProperty(string name)
		{
			stageName = name;
			BindView(this, (go) => MonoSingleton<StageMgr>.instance.OnStageClick(this, go), OnDropdownValueChanged);
			setVariable();
			init();
		}

		/// <summary>
		/// A stage destroyed (with its scene, on a scene load) is forgotten, so that it is made
		/// again when it is next opened.
		/// </summary>
		private void OnDestroy()
		{
			MonoSingleton<StageMgr>.instance.UnRegStage(stageName);
		}
		#endregion

		#region Overridables
		public virtual void init()
		{
		}

		protected virtual void setVariable()
		{
		}

		public virtual void OnPopupOpened(Hashtable hash, Action<string> callback)
		{
		}

		public virtual void OnStageActivated()
		{
		}

		public virtual void loop()
		{
		}

		/// <summary>
		/// The stage's own way to close itself, which the lobby's tabs call.
		/// </summary>
		public virtual void closePopup()
		{
		}

		public virtual void OnBtnClickEvent(GameObject go)
		{
		}

		public virtual void OnDropdownValueChanged(GameObject go, int value)
		{
		}

		public virtual void OnSelect(GameObject go, BaseEventData data)
		{
		}

		public virtual void OnPointerClick(GameObject go, BaseEventData data)
		{
		}
		#endregion

		public Hashtable Hash(params object[] args)
		{
			return UTIL.Hash(args);
		}

		/// <summary>
		/// The object of that name in the stage's view; null if there is none.
		/// </summary>
		public GameObject GetElement(string name)
		{
			Transform element = Radical.FindChildIncludingDeactivated(transform, name);
			return (element != null) ? element.gameObject : null;
		}

		public bool EnsureButtonIsBlockedByTutorial(GameObject go)
		{
			return MonoSingleton<TutorialMgr>.instance.EnsureButtonIsBlockedByTutorial(stageName, go.name);
		}

		#region View binding
		/// <summary>
		/// Binds ui's members to the objects of their names under it, and hooks its buttons and
		/// dropdowns to the handlers given. What lies under a nested Stage or ListItem is that one's
		/// own.
		/// </summary>
		internal static void BindView(MonoBehaviour ui, Action<GameObject> onClick, Action<GameObject, int> onDropdown)
		{
			Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
			List<GameObject> own = new List<GameObject>();
			own.Add(ui.gameObject);
			CollectView(ui.transform, named, own);

			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = ui.GetType(); type != typeof(Stage) && type != typeof(ListItem) && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (PropertyInfo property in type.GetProperties(flags))
				{
					if (property.Name.StartsWith("sp_") && property.CanWrite && property.GetIndexParameters().Length == 0)
					{
						object value = FindInView(named, property.Name, property.PropertyType);
						if (value != null)
							property.SetValue(ui, value, null);
					}
				}
				foreach (FieldInfo field in type.GetFields(flags))
				{
					bool inspector = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
					if ((inspector || field.Name.StartsWith("sp_")) && !field.IsInitOnly && (field.GetValue(ui) as UnityEngine.Object) == null)
					{
						object value = FindInView(named, field.Name, field.FieldType);
						if (value != null)
							field.SetValue(ui, value);
					}
				}
			}

			foreach (GameObject go in own)
			{
				GameObject target = go;
				Button button = go.GetComponent<Button>();
				if (button != null && onClick != null)
					button.onClick.AddListener(() => onClick(target));
				Dropdown dropdown = go.GetComponent<Dropdown>();
				if (dropdown != null && onDropdown != null)
					dropdown.onValueChanged.AddListener((value) => onDropdown(target, value));
			}
		}

		/// <summary>
		/// The first object of each name, depth first, inactive ones included.
		/// </summary>
		static void CollectView(Transform parent, Dictionary<string, GameObject> named, List<GameObject> own)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				GameObject child = parent.GetChild(i).gameObject;
				if (!named.ContainsKey(child.name))
					named[child.name] = child;
				if (child.GetComponent<Stage>() != null || child.GetComponent<ListItem>() != null)
					continue;
				own.Add(child);
				CollectView(child.transform, named, own);
			}
		}

		static object FindInView(Dictionary<string, GameObject> named, string name, Type type)
		{
			GameObject go;
			if (!named.TryGetValue(name, out go))
				return null;
			if (type == typeof(GameObject))
				return go;
			if (typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}
		#endregion
	}
}
