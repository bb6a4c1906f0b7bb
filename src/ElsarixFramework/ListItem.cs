using System.Collections;
using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// A row of a list. Like a Stage it binds its sp_ members and inspector fields to the objects
	/// of those names in its view and hands each button's click to OnBtnClickEvent; this happens
	/// once, when the row wakes or when its maker calls PreSetProperty on a row that is not awake
	/// yet, and init follows. OnListItemActivated runs when the row starts, once its maker has
	/// filled it, and each time it is enabled again.
	/// </summary>
	public class ListItem : MonoBehaviour
	{
		private bool m_bSetProperty = false;
		private bool m_bStarted = false;

		public void PreSetProperty()
		{
			if (m_bSetProperty)
				return;
			m_bSetProperty = true;
			Stage.BindView(this, OnBtnClickEvent, null);
			init();
		}

		public virtual void init()
		{
		}

		public virtual void OnListItemActivated()
		{
		}

		public virtual void OnBtnClickEvent(GameObject go)
		{
		}

		public Hashtable Hash(params object[] args)
		{
			return UTIL.Hash(args);
		}

		private void Awake()
		{
			PreSetProperty();
		}

		private void Start()
		{
			m_bStarted = true;
			OnListItemActivated();
		}

		private void OnEnable()
		{
			if (m_bStarted)
				OnListItemActivated();
		}
	}
}
