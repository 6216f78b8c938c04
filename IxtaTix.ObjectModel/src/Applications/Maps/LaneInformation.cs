using System;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

using LanbeTro.Core;

namespace IxtaTix.ObjectModel.Applications.Maps
{
	/// <summary>
	/// Lanes.
	/// </summary>
	public class LaneInformation : ApplicationDataBase
	{
		/// <summary>
		/// Model LaneInformation meta data.
		/// </summary>
		public static readonly EntityClass LaneInformationClass = new EntityClass( "LaneInformation" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>CrossingRestriction</c>.
		/// </summary>
		public static readonly EntityProperty CrossingRestrictionProperty = new EntityProperty( 100, "CrossingRestriction" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionStraight</c>.
		/// </summary>
		public static readonly EntityProperty DirectionStraightProperty = new EntityProperty( 101, "DirectionStraight" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionSlightlyRight</c>.
		/// </summary>
		public static readonly EntityProperty DirectionSlightlyRightProperty = new EntityProperty( 102, "DirectionSlightlyRight" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionRight</c>.
		/// </summary>
		public static readonly EntityProperty DirectionRightProperty = new EntityProperty( 103, "DirectionRight" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionSharpRight</c>.
		/// </summary>
		public static readonly EntityProperty DirectionSharpRightProperty = new EntityProperty( 104, "DirectionSharpRight" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionUTurnLeft</c>.
		/// </summary>
		public static readonly EntityProperty DirectionUTurnLeftProperty = new EntityProperty( 105, "DirectionUTurnLeft" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionSharpLeft</c>.
		/// </summary>
		public static readonly EntityProperty DirectionSharpLeftProperty = new EntityProperty( 106, "DirectionSharpLeft" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionLeft</c>.
		/// </summary>
		public static readonly EntityProperty DirectionLeftProperty = new EntityProperty( 107, "DirectionLeft" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionSlightlyLeft</c>.
		/// </summary>
		public static readonly EntityProperty DirectionSlightlyLeftProperty = new EntityProperty( 108, "DirectionSlightlyLeft" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionMergeRight</c>.
		/// </summary>
		public static readonly EntityProperty DirectionMergeRightProperty = new EntityProperty( 109, "DirectionMergeRight" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionMergeLeft</c>.
		/// </summary>
		public static readonly EntityProperty DirectionMergeLeftProperty = new EntityProperty( 110, "DirectionMergeLeft" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionMergeLanes</c>.
		/// </summary>
		public static readonly EntityProperty DirectionMergeLanesProperty = new EntityProperty( 111, "DirectionMergeLanes" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionUTurnRight</c>.
		/// </summary>
		public static readonly EntityProperty DirectionUTurnRightProperty = new EntityProperty( 112, "DirectionUTurnRight" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionSecondRight</c>.
		/// </summary>
		public static readonly EntityProperty DirectionSecondRightProperty = new EntityProperty( 113, "DirectionSecondRight" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>DirectionSecondLeft</c>.
		/// </summary>
		public static readonly EntityProperty DirectionSecondLeftProperty = new EntityProperty( 114, "DirectionSecondLeft" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>MarkingType</c>.
		/// </summary>
		public static readonly EntityProperty MarkingTypeProperty = new EntityProperty( 115, "MarkingType" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>RecommendationState</c>.
		/// </summary>
		public static readonly EntityProperty RecommendationStateProperty = new EntityProperty( 116, "RecommendationState" );

		/// <summary>
		/// Gets or sets the value of the property <c>CrossingRestriction</c>.
		/// </summary>
		public int CrossingRestriction
		{
			// CrossingRestriction is an int code with no range check in this class.
			get { return this.GetValue<int>( CrossingRestrictionProperty ); }
			set { this.SetValue( CrossingRestrictionProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionStraight</c>.
		/// </summary>
		public Boolean DirectionStraight
		{
			// Each Direction... flag is independent, so one lane can allow several directions at
			// once, and none of the flags is checked against the others. Their property ids run in
			// sequence from 101 to 114 and do not follow a left-to-right order, so keep the ids as
			// they are when changing this list.
			get { return this.GetValue<Boolean>( DirectionStraightProperty ); }
			set { this.SetValue( DirectionStraightProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionSlightlyRight</c>.
		/// </summary>
		public Boolean DirectionSlightlyRight
		{
			get { return this.GetValue<Boolean>( DirectionSlightlyRightProperty ); }
			set { this.SetValue( DirectionSlightlyRightProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionRight</c>.
		/// </summary>
		public Boolean DirectionRight
		{
			get { return this.GetValue<Boolean>( DirectionRightProperty ); }
			set { this.SetValue( DirectionRightProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionSharpRight</c>.
		/// </summary>
		public Boolean DirectionSharpRight
		{
			get { return this.GetValue<Boolean>( DirectionSharpRightProperty ); }
			set { this.SetValue( DirectionSharpRightProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionUTurnLeft</c>.
		/// </summary>
		public Boolean DirectionUTurnLeft
		{
			// The U-turn left flag (105) and the U-turn right flag (112) sit far apart in id
			// order; each one is read by its own id.
			get { return this.GetValue<Boolean>( DirectionUTurnLeftProperty ); }
			set { this.SetValue( DirectionUTurnLeftProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionSharpLeft</c>.
		/// </summary>
		public Boolean DirectionSharpLeft
		{
			get { return this.GetValue<Boolean>( DirectionSharpLeftProperty ); }
			set { this.SetValue( DirectionSharpLeftProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionLeft</c>.
		/// </summary>
		public Boolean DirectionLeft
		{
			get { return this.GetValue<Boolean>( DirectionLeftProperty ); }
			set { this.SetValue( DirectionLeftProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionSlightlyLeft</c>.
		/// </summary>
		public Boolean DirectionSlightlyLeft
		{
			get { return this.GetValue<Boolean>( DirectionSlightlyLeftProperty ); }
			set { this.SetValue( DirectionSlightlyLeftProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionMergeRight</c>.
		/// </summary>
		public Boolean DirectionMergeRight
		{
			get { return this.GetValue<Boolean>( DirectionMergeRightProperty ); }
			set { this.SetValue( DirectionMergeRightProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionMergeLeft</c>.
		/// </summary>
		public Boolean DirectionMergeLeft
		{
			get { return this.GetValue<Boolean>( DirectionMergeLeftProperty ); }
			set { this.SetValue( DirectionMergeLeftProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionMergeLanes</c>.
		/// </summary>
		public Boolean DirectionMergeLanes
		{
			// DirectionMergeLanes is separate from DirectionMergeLeft and DirectionMergeRight, and
			// setting it changes neither of them.
			get { return this.GetValue<Boolean>( DirectionMergeLanesProperty ); }
			set { this.SetValue( DirectionMergeLanesProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionUTurnRight</c>.
		/// </summary>
		public Boolean DirectionUTurnRight
		{
			get { return this.GetValue<Boolean>( DirectionUTurnRightProperty ); }
			set { this.SetValue( DirectionUTurnRightProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionSecondRight</c>.
		/// </summary>
		public Boolean DirectionSecondRight
		{
			// The two Second... flags have the highest direction ids, 113 and 114; a new direction
			// needs an id that is not already taken, starting from 117.
			get { return this.GetValue<Boolean>( DirectionSecondRightProperty ); }
			set { this.SetValue( DirectionSecondRightProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>DirectionSecondLeft</c>.
		/// </summary>
		public Boolean DirectionSecondLeft
		{
			get { return this.GetValue<Boolean>( DirectionSecondLeftProperty ); }
			set { this.SetValue( DirectionSecondLeftProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>MarkingType</c>.
		/// </summary>
		public int MarkingType
		{
			// MarkingType is an int code that is stored without any check.
			get { return this.GetValue<int>( MarkingTypeProperty ); }
			set { this.SetValue( MarkingTypeProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>RecommendationState</c>.
		/// </summary>
		public int RecommendationState
		{
			// RecommendationState is an int with no range check; what each value means is not set
			// out here.
			get { return this.GetValue<int>( RecommendationStateProperty ); }
			set { this.SetValue( RecommendationStateProperty, value ); }
		}
	}
}
