using System;
using System.Collections.Generic;

namespace SydaVan
{
    /// <summary>
    /// Unit attributes. Values are written to the *Base keys and read from the final keys, which add
    /// the buff modifiers to the base. Hp is kept as the amount lost, so it starts at MaxHP and
    /// follows MaxHP when that changes.
    /// </summary>
    public class AttributeComponent : Component
    {
        private readonly Dictionary<AttributeType, int> mBaseValues = new Dictionary<AttributeType, int>();
        private readonly List<AttributeModify> mModifiers = new List<AttributeModify>();
        private int mHpLost;

        /// <summary>
        /// Seconds per normal attack; AttackSpeed is a percentage of one attack a second.
        /// </summary>
        public float mAttackInterval => 100f / Math.Max(1, this[AttributeType.AttackSpeed]);

        public int this[AttributeType type]
        {
            get
            {
                if (type == AttributeType.Hp)
                {
                    return Math.Max(0, this[AttributeType.MaxHP] - mHpLost);
                }
                if (((int)type & 1) == 1)
                {
                    return mBaseValues.TryGetValue(type, out int value) ? value : 0;
                }
                float add = 0;
                float percent = 0;
                foreach (AttributeModify modify in mModifiers)
                {
                    if (((int)modify.NumericType & ~1) != (int)type)
                    {
                        continue;
                    }
                    if (modify.OperatorType == OperatorType.Percent)
                    {
                        percent += modify.Value;
                    }
                    else
                    {
                        add += modify.Value;
                    }
                }
                return (int)((this[type + 1] + add) * (100 + percent) / 100);
            }
            set
            {
                if (type == AttributeType.Hp || type == AttributeType.HpBase)
                {
                    mHpLost = Math.Max(0, this[AttributeType.MaxHP] - value);
                }
                else
                {
                    mBaseValues[(AttributeType)((int)type | 1)] = value;
                }
            }
        }

        public override void Setup(object initData = null)
        {
            UnitDataObject data = ((UnitEntity)Entity).mUnitDataObject;
            this[AttributeType.MaxHPBase] = data.HP;
            this[AttributeType.AttackPowerBase] = data.Attack;
            this[AttributeType.AttackSpeedBase] = data.AttackSpeed;
            this[AttributeType.MoveSpeedBase] = data.MoveSpeed;
            this[AttributeType.CritProbabilityBase] = data.CritProbability;
            this[AttributeType.CritMultiplierBase] = data.CritMultiplier;
        }

        /// <summary>
        /// Heals with a positive delta and damages with a negative one, keeping Hp within [0, MaxHP].
        /// </summary>
        public void AddHP(int delta)
        {
            mHpLost = Math.Min(Math.Max(0, mHpLost - delta), this[AttributeType.MaxHP]);
        }

        public void AddModifier(AttributeModify modify)
        {
            mModifiers.Add(modify);
        }

        public void RemoveModifier(AttributeModify modify)
        {
            mModifiers.Remove(modify);
        }
    }
}
