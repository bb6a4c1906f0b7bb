/*
 * Keeps every initialized object of this class in a shared static list, adding it in
 * OnInitialization and removing it in OnDelete, so static queries can search the live set for the
 * nearest object, the furthest one ahead, or a z-sorted order. During setup it turns matching
 * animator states into timed actions and, in tutorials, adds a timed trigger that reports the
 * object's type to the game manager. On enable some object types swap their renderer materials for
 * an episode and restore them later. Movement calls record a moving mode and switch the rigidbody
 * between kinematic and physics control.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tangent.Game;
using ElsarixFramework;

public class TomInGameObject : ATInGameObject
{	
	public enum ItemSubType { BigScore, Food, None };

	/// <summary>
	/// Shared by all instances. The queries skip entries that compare equal to null, as destroyed
	/// Unity objects do.
	/// </summary>
	public static List<TomInGameObject> m_items = new List<TomInGameObject> ();

	public TYPE m_type;

	protected Rigidbody m_rigidbody;

	private enum MovingType { BY_PLATFORM_VELOCITY, BY_PLATFORM_TARGET, BY_PHYSICS, BY_PHYSICS_VELOCITY, DONT_CARE };

	/// <summary>
	/// DONT_CARE means not moving; IsMoving tests against it, and initialization resets to it.
	/// </summary>
	private MovingType m_movingType = MovingType.DONT_CARE;

	private Vector3 moveTargetPos, m_force;

	protected TriggeredAction m_objectTrigger;

	private Vector3 m_velocity = Vector3.zero;

	private float movingSpeed;

	private string[] materialName = new string[] { "atlas_ground_01", "atlas_object_01", "atlas_object_02", "atlas_object_03", "atlas_object_04", "atlas_object_05", "atlas_object_06" };

	static public readonly Vector3 andromeda = Vector3.one * 10000.0f;

	/// <summary>
	/// A linear scan on squared distance, which avoids square roots. Strict less-than keeps the
	/// first of equally near objects, and the result is null when no non-null entry exists.
	/// </summary>
	public static TomInGameObject GetTheNearest (Vector3 pos)
	{
		float minDistance = float.MaxValue;
		TomInGameObject m_targetObject = null;
		foreach (TomInGameObject o in m_items) {
			if (o != null) {
				float dis = Vector3.SqrMagnitude (pos - o.GetPosition ());
				if (dis < minDistance) {
					m_targetObject = o;
					minDistance = dis;
				}
			}
		}
		return m_targetObject;
	}

	/// <summary>
	/// Only objects strictly ahead in z count, so with pos.z = 10, objects at z 5 and 10 are
	/// ignored and one at z 20 is a candidate. Starting the maximum at 0 and using strict
	/// greater-than leaves the result null when nothing is ahead.
	/// </summary>
	public static TomInGameObject GetTheFurthermost (Vector3 pos)
	{
		float maxDistance = 0;
		TomInGameObject m_targetObject = null;
		foreach (TomInGameObject o in m_items) {
			if (o != null) {
				if (o.GetPosition ().z - pos.z <= 0)
					continue;
				float dis = Vector3.SqrMagnitude (pos - o.GetPosition ());
				if (dis > maxDistance) {
					m_targetObject = o;
					maxDistance = dis;
				}
			}
		}
		return m_targetObject;
	}

	/// <summary>
	/// Sorts the shared list in place by ascending z and returns that same list, so the new order
	/// persists for every other user of m_items.
	/// </summary>
	public static List<TomInGameObject> GetListSortedByZ ()
	{
		m_items.Sort ((TomInGameObject x, TomInGameObject y) => {
			float xz = x.GetPosition ().z;
			float yz = y.GetPosition ().z;
			if (xz > yz)
				return 1;
			if (xz < yz)
				return -1;
			return 0;
		});
		return m_items;
	}

	protected override void SetupActionsOnce ()
	{
		base.SetupActionsOnce ();

		Animator ani = GetComponentInChildren<Animator> ();
		if (ani != null) {
			// Probes the layer-0 states TriggerAt1.0 through TriggerAt4.5 in half steps, eight
			// names in all. Each state that exists becomes a TriggeredAnimation firing at that
			// time.
			for (float i = 1.0f; i < 5.0f; i += 0.5f) {
				string stateName = string.Format ("TriggerAt{0:0.0}", i);
				if (ani.HasState (0, Animator.StringToHash (stateName))) {
					AddToActionPool (new TriggeredAnimation (i, stateName));
				}
			}
		}
	}

	protected void SetupTriggers ()
	{
		TomInGameManager gm = (TomInGameManager)InGameManager.Instance;
		// Requires InGameManager.Instance to be a TomInGameManager, otherwise the cast throws.
		// With a 1.0 s jump, the trigger fires at 0.5 s for most types and at 0.9 s for Spring.
		if (gm.IsTutorial ()) {
			float jumpTime;
			jumpTime = TomRunnerController.CalculateJumpDuration ();
			if (this.m_type != TYPE.Spring)
				jumpTime /= 2;
			else
				jumpTime *= 0.9f;
			TriggeredAction catchAction = new TriggeredAction (jumpTime);
			catchAction.SetExecutionCompletionCallback ((Action cause) => {
				gm.SendEvent ("InGameObjectEvent" , this.m_type);
			});
			// Storing the result lets a later call hand the current trigger back to ReplaceAction.
			m_objectTrigger = (TriggeredAction)ReplaceAction (m_objectTrigger, catchAction);
		}
	}

	protected override void OnInitialization ()
	{
		// Registers before base initialization, then resets the movement state so a reinitialized
		// object starts stationary.
		m_items.Add (this);
		base.OnInitialization ();
		m_movingType = MovingType.DONT_CARE;
		m_velocity = Vector3.zero;
		SetRigidbody ();

		SetupTriggers ();
	}

	protected List<Material> m_materials = new List<Material> ();
	/// <summary>
	/// A toggle keyed on whether m_materials is empty. In the BMO episode it saves and replaces the
	/// first matching atlas material of each renderer. Outside it, saved materials are put back and
	/// the list is cleared.
	/// </summary>
	protected void ChangeMaterial()
	{
		MeshRenderer[] renders = GetComponentsInChildren <MeshRenderer>(true);
		
		if (m_materials.Count == 0 && MonoSingleton<PlayerData>.instance.IsBMOEpisode) {
			m_materials.Clear();
			for(int i=0; i<renders.Length; i++) {
				for(int j=0; j<materialName.Length; j++) {
					// The break limits each renderer to one saved material, so restoring depends
					// on GetComponentsInChildren returning renderers in the same order.
					if (renders[i].sharedMaterial.name.Contains(materialName[j])) {
						m_materials.Add(renders[i].material);
						renders[i].material = MonoSingleton<StageMgr>.instance.LoadBMOGameMaterial();
						break;
					}
				}
			}
		} else 	if (m_materials.Count > 0 && !MonoSingleton<PlayerData>.instance.IsBMOEpisode) {
			// cnt walks the saved materials in the order they were stored and stops once all are
			// used.
			int cnt = 0;
			for(int i=0; i<renders.Length; i++) {
				if (renders[i].sharedMaterial.name.Contains(MonoSingleton<StageMgr>.instance.LoadBMOGameMaterial().name)) {
					renders[i].sharedMaterial = m_materials[cnt];
					cnt ++;
					if (cnt >= m_materials.Count) {
						break;
					}
				}
			}
			m_materials.Clear();
		}
	}

	public bool IsActiveObject {
		get { return !IsDeleting (); }
	}

	private void OnEnable ()
	{
		ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemInfoByInGameItemType (m_type);
		// Only table items of type Object are swapped; coins, portals and ETC keep their
		// materials.
		if (info != null && info.ItemType == ItemTableMgr.ItemInfo_ItemType.Object && !IsCoinItem() && !IsPortal() && !IsRandomPortal() && m_type != TYPE.ETC) { 
			ChangeMaterial();
		}
	}

	public bool IsPortal ()
	{
		return m_type == TYPE.BattlePortal || 
			m_type == TYPE.BattlePortal_Big  || 
			m_type == TYPE.EscapePortal  || 
			m_type == TYPE.EscapePortal_Big  || 
			m_type == TYPE.ExitPortal  || 
			m_type == TYPE.RandomPortal  || 
			m_type == TYPE.RandomPortal_Big || 
			m_type == TYPE.RushPortal || 
			m_type == TYPE.RushPortal_Big || 
			m_type == TYPE.WaterLinePortal || 
			m_type == TYPE.WaterLinePortal_Big || 
			m_type == TYPE.DesertBossPortal || 
			m_type == TYPE.DesertBossPortal_Big||
			m_type== TYPE.Inverse;
	}

	public bool IsRandomPortal() {
		return( m_type == TYPE.RandomPortal || m_type == TYPE.RandomPortal_Big);
	}

	public bool IsCoinItem ()
	{
		return m_type == TYPE.Coin || m_type == TYPE.Coin1 || m_type == TYPE.Coin2 || m_type == TYPE.Coin3 || m_type == TYPE.Coin4 || m_type == TYPE.DoubleCoin || m_type == TYPE.CoinPocket || m_type == TYPE.BMOCoin || m_type == TYPE.EventCoin;
	}

	public bool IsMagnetizable() {
		return IsCoinItem() || m_type == TYPE.Score;
	}

	/// <summary>
	/// Starts kinematic and at rest, so physics leaves it alone until SetRigidbodyVelocity or
	/// AddForceAtPosition hands it over.
	/// </summary>
	protected void SetRigidbody ()
	{
		m_rigidbody = gameObject.GetComponent<Rigidbody> ();
		if (m_rigidbody) {
			m_rigidbody.isKinematic = true;
			m_rigidbody.velocity = Vector3.zero;
		}

	}

	protected override void OnDelete ()
	{
		m_items.Remove (this);
	}

	public static TomInGameObject GetTomInGameObject (Component c)
	{
		if (c != null) {
			TomInGameObject tgo = c.GetComponentInParent<TomInGameObject> ();
			return tgo;
		}
		return null;
	}

	public static TYPE GetType (Component c)
	{
		TomInGameObject tomInGameObject = GetTomInGameObject (c);
		// The Bus check comes first, so a Bus reports TYPE.Bus whatever its m_type. A null lookup
		// fails both checks and yields None.
		if (tomInGameObject is Bus) {
			return TYPE.Bus;
		} else if (tomInGameObject is TomInGameObject) {
			return tomInGameObject.m_type;
		} else
			return TYPE.None;
	}

	/// <summary>
	/// Stores f as a velocity for platform-driven movement and keeps the rigidbody kinematic; no
	/// physics force is applied here.
	/// </summary>
	public void AddForce (Vector3 f)
	{
		m_movingType = MovingType.BY_PLATFORM_VELOCITY;
		m_velocity = f;
		if (m_rigidbody) {
			m_rigidbody.isKinematic = true;
		}
	}

	public bool UpdateMoving ()
	{
		return false;
	}

	public bool IsMoving ()
	{
		return (m_movingType != MovingType.DONT_CARE);
	}

	public void MoveAlongPlatform (Vector3 target, float speed)
	{
		m_movingType = MovingType.BY_PLATFORM_TARGET;
		moveTargetPos = target;
		movingSpeed = speed;
		if (m_rigidbody) {
			m_rigidbody.isKinematic = true;
		}
	}

	/// <summary>
	/// Hands motion to physics by turning off kinematic mode before setting the velocity.
	/// </summary>
	public void SetRigidbodyVelocity (Vector3 vel)
	{
		m_movingType = MovingType.BY_PHYSICS_VELOCITY;
		if (m_rigidbody) {
			m_rigidbody.isKinematic = false;
			m_rigidbody.velocity = vel;
		}
	}

	/// <summary>
	/// Because only kinematic bodies qualify, an object already under physics control cannot be
	/// blown again. Rafts and springs are always excluded.
	/// </summary>
	public bool CanBeBlown ()
	{
		return (m_rigidbody != null) && (m_rigidbody.isKinematic) && !(this is ATRaft) && this.m_type != TYPE.Spring;
	}

	/// <summary>
	/// The delay runs in a coroutine, which Unity only starts on an active GameObject.
	/// </summary>
	public void AddForceAtPosition (float forceSize, Vector3 pos, float delay = 0.001f)
	{
		StartCoroutine (AddDelayForceAtPosition (forceSize, pos, delay));
	}

	IEnumerator AddDelayForceAtPosition (float forceSize, Vector3 pos, float delay)
	{
		yield return new WaitForSeconds (delay);
		m_movingType = MovingType.BY_PHYSICS;
		if (m_rigidbody) {
			m_rigidbody.isKinematic = false;
			// Radius 1000 puts practically anything in range, so the force falls off only with
			// distance from pos.
			m_rigidbody.AddExplosionForce (forceSize, pos, 1000);
		}
	}

	/// <summary>
	/// Members have no explicit values, so each value is its position in the list; inserting a
	/// member before others shifts every later value.
	/// </summary>
	public enum TYPE
	{
		Coin1,
		Shoes,
		Magnet,
		Spring,
		Bus,
		J,
		S,
		J2,
		L,
		Pillar,
		Box,
		RandomBox,
		MysteryBox,
		Jetpack,
		LeftBridge,
		RightBridge,
		Ground,
		DailyItem,
		WeeklyItem,
		Coin2,
		OldBus,
		MiniBridge,
		PlatformNode,
		DoubleScore,
		CashItem,
		BB,
		BB2,
		Enemy,
		Missile,
		Food1,
		Food2,
		Food3,
		FL,
		FR,
		BB3,
		Thunder,
		PoisonSwamp,
		IceBall,
		IceFrog,
		ETC,
		BigIceBall,
		BattleItem,
		ChaseItem,
		Monster,
		Fence3,
		LongBench,
		SkillItem,
		EscapePortal,
		ExitPortal,
		BusStatic,
		BattlePortal,
		RushPortal,
		SpeedUp,
		SpeedDown,
		Marshmallow,
		Score,
		FlyingItem,
		RockBall,
		BigRockBall,
		FlyingDoubleScore,
		EscapePortal_Big,
		BattlePortal_Big,
		RushPortal_Big,
		RandomPortal,
		RandomPortal_Big,
		Mushroom,
		Coin3,
		CoinPocket,
		DiaPocket,
		Food,
		Rush,
		Coin4,
		Coin,
		DoubleCoin,
		RandomItem,
		WaterLinePortal,
		WaterLinePortal_Big,
		Soul,
		Shield,
		CharacterTreasure,
		FX_potal_Icekingdom,
		DesertBossPortal,
		DesertBossPortal_Big,
		SyrupSwamp,
		EventCoin,
		BMOCoin,
		Inverse,
		Potion,
		None

	}
}
