/*
 * Holds the values that an in-game object is made with, as a class nested in InGameObject.
 * InGameObject.Initialize copies its HP into both current and maximum HP, and its move speed into
 * the object's speed. Attack, defense, attack range, radius and level are read back from it on
 * each call, so changing the parameter after initialization changes those stats but not HP or
 * speed. A null parameter is replaced by a fresh one, whose values are all zero or null.
 */
namespace Tangent.Game
{
	public partial class InGameObject
	{
		/// <summary>
		/// What an object is made with: its stats, the prefabs of its weapon, missile and
		/// explosion, its AI, and the skill that it uses.
		/// </summary>
		public class Parameter
		{
			/// <summary>
			/// InGameObject.Initialize reads this as both starting and maximum HP; left at zero,
			/// the object counts as dead from the start, since IsDead tests HP &lt;= 0.
			/// </summary>
			float m_hp;
			int m_level;
			float m_attack;
			/// <summary>
			/// Subtracted from each hit, floored at zero: an attack of 10 on defense 4 takes 6 HP,
			/// and on defense 12 takes none.
			/// </summary>
			float m_defense;
			float m_minCooltime;
			float m_maxCooltime;
			float m_duration;
			float m_executionChance;
			float m_moveSpeed;
			float m_hpDrainPerSec;
			float m_attackRange;
			float m_criticalChance;
			/// <summary>
			/// Widens a bullet's reach against this object: a bullet of range 2 hits a target of
			/// radius 0.5 whose center is within 2.5.
			/// </summary>
			float m_radius;
			float m_score;
			string m_weapon;
			string m_missile;
			string m_explosion;
			string m_ai;
			object m_portalSystemData;
			CharacterEquipmentInfoTableMgr.MoveType m_enemyMoveType;

			public void InitHP(float hp) { m_hp = hp; }
			public float GetHP() { return m_hp; }
			public void SetLevel(int level) { m_level = level; }
			public int GetLevel() { return m_level; }
			public void SetAttack(float v) { m_attack = v; }
			public float GetAttack() { return m_attack; }
			public void SetDefense(float v) { m_defense = v; }
			public float GetDefense() { return m_defense; }
			public void SetCooltime(float min, float max) { m_minCooltime = min; m_maxCooltime = max; }
			public float GetMinCooltime() { return m_minCooltime; }
			public float GetMaxCooltime() { return m_maxCooltime; }
			public void SetDuration(float v) { m_duration = v; }
			public float GetDuration() { return m_duration; }
			public void SetExecutionChance(float v) { m_executionChance = v; }
			public float GetExecutionChance() { return m_executionChance; }
			public void SetMoveSpeed(float v) { m_moveSpeed = v; }
			public float GetMoveSpeed() { return m_moveSpeed; }
			public void SetHPDrainPerSec(float v) { m_hpDrainPerSec = v; }
			public float GetHPDrainPerSec() { return m_hpDrainPerSec; }
			public void SetAttackRange(float v) { m_attackRange = v; }
			public float GetAttackRange() { return m_attackRange; }
			public void SetCriticalChance(float v) { m_criticalChance = v; }
			public void SetRadius(float v) { m_radius = v; }
			public float GetRadius() { return m_radius; }
			public void SetScore(float v) { m_score = v; }
			public void SetWeapon(string name) { m_weapon = name; }
			public string GetWeapon() { return m_weapon; }
			public void SetMissile(string name) { m_missile = name; }
			public string GetMissile() { return m_missile; }
			public void SetExplosion(string name) { m_explosion = name; }
			public string GetExplosion() { return m_explosion; }
			public void SetAI(string name) { m_ai = name; }
			public string GetAI() { return m_ai; }
			public void SetPortalSystemData(object data) { m_portalSystemData = data; }
			public void SetEnemyMoveType(CharacterEquipmentInfoTableMgr.MoveType type) { m_enemyMoveType = type; }
			public CharacterEquipmentInfoTableMgr.MoveType GetEnemyMoveType() { return m_enemyMoveType; }

			/// <summary>
			/// The skill that an object made with this parameter uses, with its main value and
			/// active time; none by default.
			/// </summary>
			public virtual Skill GetSkill(float value, float time)
			{
				return null;
			}
		}
	}
}
