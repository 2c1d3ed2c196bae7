/*
 * Stores a unit's HP, MP and stamina. Base maxima come from a race asset, and five per-slot bonus
 * arrays are summed into effective maxima. The Add methods clamp current values to those maxima,
 * and setting a slot bonus re-clamps the current value. Statuses are kept as a set through
 * AddStatus, and ring properties enable regeneration.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Talvoria{
	public class PlayerStats
	{
		int maxHP = 0;
		public int currentHP = 0;

		int maxMP = 0;
		public int currentMP = 0;

		int maxStamina = 0;
		public int currentStamina = 0;

		/// <summary>
		/// Five entries indexed by (int)EquipSlot, so slot values must map to 0..4.
		/// </summary>
		public int[] extraHP = new int[5];
		public int[] extraMP = new int[5];
		public int[] extraStamina = new int[5];
		public int[] extraDamage = new int[5];
		public int[] extraMDamage = new int[5];
		public int[] extraDef = new int[5];

		public List<UnitStatus> status = new List<UnitStatus>();

		public ItemProperty ring1, ring2;

		/// <summary>
		/// HP is not clamped and can go negative. The result reports whether the unit is still
		/// alive.
		/// </summary>
		public bool TakeDamage(int dmg){
			currentHP -= dmg;
			return Alive;
		}

		/// <summary>
		/// Current values are reset to base only, so extras from equipment are not added at this
		/// point.
		/// </summary>
		public void StatsFromBase(CharacterRaceAsset heroBase){
			maxHP = heroBase.baseHP;
			currentHP = heroBase.baseHP;
			maxMP = heroBase.baseMP;
			currentMP = heroBase.baseMP;
			maxStamina = heroBase.baseStamina;
			currentStamina = heroBase.baseStamina;
		}

		/// <summary>
		/// Zero HP counts as dead.
		/// </summary>
		public bool Alive{
			get{ return currentHP > 0; }
		}

		public void ClearStatus(){
			status.Clear();
		}

		public bool HasStatus(UnitStatus status){
			return this.status.Contains(status);
		}

		/// <summary>
		/// Refuses duplicates and returns false when the status is already present.
		/// </summary>
		public bool AddStatus(UnitStatus status){
			if(!HasStatus(status)){
				this.status.Add(status);
				return true;
			}else{
				return false;
			}
		}

		public bool AddHP(int value = 1){
			// Returns false only when already at maximum. With current 8 and max 10, AddHP(5)
			// gives 13, which is clamped to 10, and the call returns true.
			if(currentHP >= MaxHP) return false;
			
			currentHP += value;
			
			if(currentHP > MaxHP) currentHP = MaxHP;
			
			return true;
		}

		public bool AddMP(int value = 1){
			if(currentMP >= MaxMP) return false;
			
			currentMP += value;
			
			if(currentMP > MaxMP) currentMP = MaxMP;
			
			return true;
		}

		public bool UseMp(int value){
			// All or nothing, so with current 3, UseMp(5) returns false and leaves MP unchanged.
			if(currentMP >= value){
				currentMP -= value;
				return true;
			}
			return false;
		}

		public bool AddStamina(int value = 1){
			if(currentStamina >= MaxStamina) return false;
			
			currentStamina += value;
			
			if(currentStamina > MaxStamina) currentStamina = MaxStamina;
			
			return true;
		}

		public bool CanRegenHP{
			get{
				return ring1 == ItemProperty.HPRegen || ring2 == ItemProperty.HPRegen;
			}
		}
		public bool CanRegenMP{
			get{
				return ring1 == ItemProperty.MPRegen || ring2 == ItemProperty.MPRegen;
			}
		}

		public void RemoveStatus(UnitStatus status){
			this.status.Remove(status);
		}

		public int MaxHP{
			// For example, base 100 with extras {10,0,5,0,0} gives 115.
			get{ return maxHP + ExtraHPValue; }
		}
		public int MaxMP{
			get{ return maxMP + ExtraMPValue; }
		}
		public int MaxStamina{
			get{ return maxStamina + ExtraStaminaValue; }
		}

		public int ExtraHPValue{
			get{ return extraHP[0] + extraHP[1] + extraHP[2] + extraHP[3] + extraHP[4]; }
		}
		public int ExtraMPValue{
			get{ return extraMP[0] + extraMP[1] + extraMP[2] + extraMP[3] + extraMP[4]; }
		}
		public int ExtraStaminaValue{
			get{ return extraStamina[0] + extraStamina[1] + extraStamina[2] + extraStamina[3] + extraStamina[4]; }
		}

		public int ExtraDamageValue{
			get{ return extraDamage[0] + extraDamage[1] + extraDamage[2] + extraDamage[3] + extraDamage[4]; }
		}
		public int ExtraMDamageValue{
			get{ return extraMDamage[0] + extraMDamage[1] + extraMDamage[2] + extraMDamage[3] + extraMDamage[4]; }
		}
		public int ExtraDefenseValue{
			get{ return extraDef[0] + extraDef[1] + extraDef[2] + extraDef[3] + extraDef[4]; }
		}

		/// <summary>
		/// Replaces the slot's bonus instead of adding to it. Lowering a bonus clamps current HP,
		/// so 115 falls to 100 when the 15 is removed, but raising a bonus does not raise current
		/// HP.
		/// </summary>
		public void ExtraHP(EquipSlot slot, int value){
			extraHP[(int)slot] = value;
			
			if(currentHP > MaxHP) currentHP = MaxHP;
		}
		public void ExtraMP(EquipSlot slot, int value){
			extraMP[(int)slot] = value;

			if(currentMP > MaxMP) currentMP = MaxMP;
		}
		public void ExtraStamina(EquipSlot slot, int value){
			extraStamina[(int)slot] = value;
			
			if(currentStamina > MaxStamina) currentStamina = MaxStamina;
		}

		/// <summary>
		/// Damage and defense bonuses have no current value to clamp.
		/// </summary>
		public void ExtraDamage(EquipSlot slot, int value){
			extraDamage[(int)slot] = value;
		}
		public void ExtraMDamage(EquipSlot slot, int value){
			extraMDamage[(int)slot] = value;
		}
		public void ExtraDefense(EquipSlot slot, int value){
			extraDef[(int)slot] = value;
		}
	}
}
