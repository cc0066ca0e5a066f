/*
 * ExcutionReason records whether an action comes from a skill, behavior or buff, and ExecData
 * holds that source's units and ability and turns the editor's finder and value settings into
 * units, positions, angles and numbers. GetPosition and GetDirection call each other for offsets
 * and two-point directions. GetNumber gives 0 when the needed ability or first parameter is
 * missing; the growth formulas add Grow per level above 1 and multiply by the attacker's attack
 * power, e.g. value 1.2, grow 0.1, level 3 and attack 100 give 140.
 */
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// The reason decides which unit-selection field of a UnitFinder GetUnit reads.
    /// </summary>
    public abstract class ExcutionReason
    {
        public ActionExcutionReason mReason;
        public ExcutionReason() { }
        public ExcutionReason(ActionExcutionReason reason) => mReason = reason;
    }

    public class ExecData
    {
        //行为器执行单位
        public UnitEntity mBehaviorExcutorUnit;
        //行为器输入单位
        public UnitEntity mBehaviorInputUnit;
        //技能释放单位
        public UnitEntity mSkillReleaseUnit;
        //技能攻击单位
        public UnitEntity mSkillAttackedUnit;
        //buff绑定单位
        public UnitEntity mBuffBindUnit;
        //buff触发单位
        public UnitEntity mBuffTriggerUnit;
        //技能能力实例
        public SkillAbilityEntity mSkillAbilityEntity;
        //buff能力实例
        public BuffAbilityEntity mBuffAbilityEntity;
        //输入方向
        public Vector3 mInputPoint;

        /// <summary>
        /// Each indexer returns the first unit only for its named value and the second for every
        /// other value.
        /// </summary>
        public UnitEntity this[SkillReleaseSelectUnitType type] => type switch
        {
            SkillReleaseSelectUnitType.AttackedUnit => mSkillAttackedUnit,
            _ => mSkillReleaseUnit
        };

        public UnitEntity this[BehaviorSelectUnitType type] => type switch
        {
            BehaviorSelectUnitType.ExcutorUnit => mBehaviorExcutorUnit,
            _ => mBehaviorInputUnit
        };

        public UnitEntity this[BuffSelectUnitType type] => type switch
        {
            BuffSelectUnitType.BindUnit => mBuffBindUnit,
            _ => mBuffTriggerUnit
        };

        public UnitEntity GetUnit(UnitFinder unitFinder)
        {
            // An explicitly specified unit wins over any selection by reason.
            if (unitFinder.mSpecifyUnit != null)
                return unitFinder.mSpecifyUnit;
            // Any other reason returns null.
            return unitFinder.mReason switch
            {
                ActionExcutionReason.SkillRelease => this[unitFinder.mSkillReleaseSelectUnitType],
                ActionExcutionReason.Behavior => this[unitFinder.mBehaviorSelectUnitType],
                ActionExcutionReason.Buff => this[unitFinder.mBuffSelectUnitType],
                _ => null
            };
        }

        //取数值
        public float GetNumber(NumberValue numberValue, UnitEntity attackUnit, UnitEntity attckedUnit) => numberValue.NumberValueType switch
        {
            NumberValueType.ConstantNumber => numberValue.ConstantNumber,
            NumberValueType.BuiltInFormula => numberValue.BuiltInFormulaType switch
            {
                BuiltInFormulaType.S1 => mSkillAbilityEntity == null || mSkillAbilityEntity.mSkillData.SkillParameterList.Count < 1 ? 0
                : mSkillAbilityEntity.mSkillData.SkillParameterList[0].Value,
                BuiltInFormulaType.S1XAttack => mSkillAbilityEntity == null || mSkillAbilityEntity.mSkillData.SkillParameterList.Count < 1 ? 0
                : (mSkillAbilityEntity.mSkillData.SkillParameterList[0].Value + mSkillAbilityEntity.mSkillData.SkillParameterList[0].Grow * (mSkillAbilityEntity.mLevel - 1)) * attackUnit.mAttributeComponent[AttributeType.AttackPower],
                BuiltInFormulaType.B1XAttack => mBuffAbilityEntity == null || mBuffAbilityEntity.mBuffData.ParameterList.Count < 1 ? 0
                : (mBuffAbilityEntity.mBuffData.ParameterList[0].Value + mBuffAbilityEntity.mBuffData.ParameterList[0].Grow * (mBuffAbilityEntity.mLevel - 1)) * attackUnit.mAttributeComponent[AttributeType.AttackPower],
                _ => 0
            },
            _ => 0
        };

        //取坐标
        public Vector3 GetPosition(UnitEntity excutor, PositionFinder positionFinder)
        {
            // Selects a fixed point, a resolved unit's position, or, for any other type, the input
            // point.
            var retPosition = positionFinder.mPositionFinderType switch
            {
                PositionFinderType.Custom => positionFinder.mCustomPosition,
                PositionFinderType.UnitPosition => GetUnit(positionFinder.mUnitFinder).mPosition,
                _ => mInputPoint
            };
            if (positionFinder.mOffsetPositionFinder.Enable)
            {
                // The offset direction is an angle from GetDirection; an mOffsetLength of 2 moves
                // the point 2 units along it.
                var direction = MathHelper.GetDirectionByRotation(GetDirection(excutor, positionFinder.mOffsetPositionFinder.mOffsetDirectionFinder));
                retPosition += direction.normalized * positionFinder.mOffsetPositionFinder.mOffsetLength;
            }
            return retPosition;
        }

        //取方向
        public float GetDirection(UnitEntity excutor, DirectionFinder directionFinder)
        {
            // A direction type not handled below gives 0 before the offset.
            var dir = 0F;
            switch (directionFinder.mDirectionType)
            {
                case DirectionType.InputDirection:
                    // When the input point coincides with the executor there is no direction to
                    // measure, so its current facing is used.
                    if (mInputPoint == excutor.mPosition)
                        dir = excutor.mUnitViewComponent.GetRotation();
                    else
                        dir = MathHelper.GetRotationByDirection(mInputPoint - excutor.mPosition);
                    break;
                case DirectionType.UnitDirection:
                    dir = GetUnit(directionFinder.mUnitFinder).mUnitViewComponent.GetRotation();
                    break;
                case DirectionType.TwoDotDirection:
                    // Angle of the vector from the start point to the end point, each resolved
                    // through GetPosition with its own offset.
                    dir = MathHelper.GetRotationByDirection(GetPosition(excutor, directionFinder.mPositionFinderEnd) - GetPosition(excutor, directionFinder.mPositionFinderStart));
                    break;
            }
            // The offset applies to every type, e.g. a facing of 30 with mAngelOffset 15 gives 45.
            return dir + directionFinder.mAngelOffset;
        }
    }
}
