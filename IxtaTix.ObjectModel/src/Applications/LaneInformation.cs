using System;
using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;
using LanbeTro.Core.DataTransferObjects.ObjectModel.Gauges;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Lane Information Option Attribute
    /// </summary>
    public class LaneInformation : ApplicationDataBase
    {
        /// <summary>
        /// Lane Information Entity Class.
        /// </summary>
        public static readonly EntityClass LaneInformationClass = new EntityClass("LaneInformation");

        /// <summary>
        /// The Crossing Restriction Property.
        /// </summary>
        public static readonly EntityProperty CrossingRestrictionProperty = new EntityProperty(100, "CrossingRestriction");
        /// <summary>
        /// The Direction Straight Property.
        /// </summary>
        public static readonly EntityProperty DirectionStraightProperty = new EntityProperty(101, "DirectionStraight");
        /// <summary>
        /// The Direction Slightly Right Property.
        /// </summary>
        public static readonly EntityProperty DirectionSlightlyRightProperty = new EntityProperty(102, "DirectionSlightlyRight");
        /// <summary>
        /// The Direction Right Property.
        /// </summary>
        public static readonly EntityProperty DirectionRightProperty = new EntityProperty(103, "DirectionRight");
        /// <summary>
        /// The Direction Sharp Right Property.
        /// </summary>
        public static readonly EntityProperty DirectionSharpRightProperty = new EntityProperty(104, "DirectionSharpRight");
        /// <summary>
        /// The Direction U-Turn Left Property.
        /// </summary>
        public static readonly EntityProperty DirectionUTurnLeftProperty = new EntityProperty(105, "DirectionUTurnLeft");
        /// <summary>
        /// The Direction Sharp Left Property.
        /// </summary>
        public static readonly EntityProperty DirectionSharpLeftProperty = new EntityProperty(106, "DirectionSharpLeft");
        /// <summary>
        /// The Direction Left Property.
        /// </summary>
        public static readonly EntityProperty DirectionLeftProperty = new EntityProperty(107, "DirectionLeft");
        /// <summary>
        /// The Direction Slightly Left Property.
        /// </summary>
        public static readonly EntityProperty DirectionSlightlyLeftProperty = new EntityProperty(108, "DirectionSlightlyLeft");
        /// <summary>
        /// The Direction Merge Right Property.
        /// </summary>
        public static readonly EntityProperty DirectionMergeRightProperty = new EntityProperty(109, "DirectionMergeRight");
        /// <summary>
        /// The Direction Merge Left Property.
        /// </summary>
        public static readonly EntityProperty DirectionMergeLeftProperty = new EntityProperty(110, "DirectionMergeLeft");
        /// <summary>
        /// The Direction Merge Lanes Property.
        /// </summary>
        public static readonly EntityProperty DirectionMergeLanesProperty = new EntityProperty(111, "DirectionMergeLanes");
        /// <summary>
        /// The Direction U-Turn Right Property.
        /// </summary>
        public static readonly EntityProperty DirectionUTurnRightProperty = new EntityProperty(112, "DirectionUTurnRight");
        /// <summary>
        /// The Direction Second Right Property.
        /// </summary>
        public static readonly EntityProperty DirectionSecondRightProperty = new EntityProperty(113, "DirectionSecondRight");
        /// <summary>
        /// The Direction Second Left Property.
        /// </summary>
        public static readonly EntityProperty DirectionSecondLeftProperty = new EntityProperty(114, "DirectionSecondLeft");
        /// <summary>
        /// The Marking Type Property.
        /// </summary>
        public static readonly EntityProperty MarkingTypeProperty = new EntityProperty(115, "MarkingType");
        /// <summary>
        /// The Recommendation State Property.
        /// </summary>
        public static readonly EntityProperty RecommendationStateProperty = new EntityProperty(116, "RecommendationState");

        /// <summary>
        /// Crossing Restriction
        /// </summary>
        public int CrossingRestriction { get => GetValue<int>(CrossingRestrictionProperty); set => SetValue(CrossingRestrictionProperty, value); }
        /// <summary>
        /// Direction Straight
        /// </summary>
        public bool DirectionStraight { get => GetValue<bool>(DirectionStraightProperty); set => SetValue(DirectionStraightProperty, value); }
        /// <summary>
        /// Direction Slightly Right
        /// </summary>
        public bool DirectionSlightlyRight { get => GetValue<bool>(DirectionSlightlyRightProperty); set => SetValue(DirectionSlightlyRightProperty, value); }
        /// <summary>
        /// Direction Right
        /// </summary>
        public bool DirectionRight { get => GetValue<bool>(DirectionRightProperty); set => SetValue(DirectionRightProperty, value); }
        /// <summary>
        /// Direction Sharp Right
        /// </summary>
        public bool DirectionSharpRight { get => GetValue<bool>(DirectionSharpRightProperty); set => SetValue(DirectionSharpRightProperty, value); }
        /// <summary>
        /// Direction U-Turn Left
        /// </summary>
        public bool DirectionUTurnLeft { get => GetValue<bool>(DirectionUTurnLeftProperty); set => SetValue(DirectionUTurnLeftProperty, value); }
        /// <summary>
        /// Direction Sharp Left
        /// </summary>
        public bool DirectionSharpLeft { get => GetValue<bool>(DirectionSharpLeftProperty); set => SetValue(DirectionSharpLeftProperty, value); }
        /// <summary>
        /// Direction Left
        /// </summary>
        public bool DirectionLeft { get => GetValue<bool>(DirectionLeftProperty); set => SetValue(DirectionLeftProperty, value); }
        /// <summary>
        /// Direction Slightly Left
        /// </summary>
        public bool DirectionSlightlyLeft { get => GetValue<bool>(DirectionSlightlyLeftProperty); set => SetValue(DirectionSlightlyLeftProperty, value); }
        /// <summary>
        /// Direction Merge Right
        /// </summary>
        public bool DirectionMergeRight { get => GetValue<bool>(DirectionMergeRightProperty); set => SetValue(DirectionMergeRightProperty, value); }
        /// <summary>
        /// Direction Merge Left
        /// </summary>
        public bool DirectionMergeLeft { get => GetValue<bool>(DirectionMergeLeftProperty); set => SetValue(DirectionMergeLeftProperty, value); }
        /// <summary>
        /// Direction Merge Lanes
        /// </summary>
        public bool DirectionMergeLanes { get => GetValue<bool>(DirectionMergeLanesProperty); set => SetValue(DirectionMergeLanesProperty, value); }
        /// <summary>
        /// Direction U-Turn Right
        /// </summary>
        public bool DirectionUTurnRight { get => GetValue<bool>(DirectionUTurnRightProperty); set => SetValue(DirectionUTurnRightProperty, value); }
        /// <summary>
        /// Direction Second Right
        /// </summary>
        public bool DirectionSecondRight { get => GetValue<bool>(DirectionSecondRightProperty); set => SetValue(DirectionSecondRightProperty, value); }
        /// <summary>
        /// Direction Second Left
        /// </summary>
        public bool DirectionSecondLeft { get => GetValue<bool>(DirectionSecondLeftProperty); set => SetValue(DirectionSecondLeftProperty, value); }
        /// <summary>
        /// Marking Type
        /// </summary>
        public int MarkingType { get => GetValue<int>(MarkingTypeProperty); set => SetValue(MarkingTypeProperty, value); }
        /// <summary>
        /// Recommendation State
        /// </summary>
        public int RecommendationState { get => GetValue<int>(RecommendationStateProperty); set => SetValue(RecommendationStateProperty, value); }
    }
}
