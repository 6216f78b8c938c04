using System;
using System.ComponentModel;
using LanbeTro.Core;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Applications.Maps
{
	/// <summary>
	/// Screen pan (x/y dynamic shift).
	/// </summary>
	public class ScreenPanMapData : ApplicationDataBase
	{
		/// <summary>
		/// Model ScreenPanMapData meta data.
		/// </summary>
		public static readonly EntityClass ScreenPanMapDataClass = new EntityClass( "ScreenPanMapData" );

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>PanType</c>.
		/// </summary>
		public static readonly EntityProperty PanTypeProperty = new EntityProperty( 205, "PanType" ) { Group = "Options", Label = "Pan Type" };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>XExpression</c>.
		/// </summary>
		public static readonly ExpressionEntityProperty XExpressionProperty = new ExpressionEntityProperty( 207, "XExpression" ) { Label = "X Expression", Group = "Expression Values", FixedSizeProperty = 128 };

		/// <summary>
		/// The static attribute <c>EntityProperty</c> for property <c>YExpression</c>.
		/// </summary>
		public static readonly ExpressionEntityProperty YExpressionProperty = new ExpressionEntityProperty( 208, "YExpression" ) { Label = "Y Expression", Group = "Expression Values", FixedSizeProperty = 128 };

		/// <summary>
		/// Initializes a new instance of the <c>ScreenPanMapData</c> class.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public ScreenPanMapData() : base()
		{
			// Both expressions are created up front because ToString reads .Equation from each one
			// without a null check.
			this.XExpression = new Expression();
			this.YExpression = new Expression();
		}

		/// <summary>
		/// Add modifications to the property edit info (populate drop-down values and/or set default value).
		/// </summary>
		/// <param name="info">The property edit info.</param>
		/// <returns>The updated property edit info.</returns>
		protected override bool OnAddEditableProperty( PropertyEditInfo info )
		{
			// Only PanType gets a drop-down. Its stored int maps 0, 1 and 2 to the listed names,
			// so changing these numbers changes how existing saved values are read.
			if ( info.PropertyName == PanTypeProperty.PropertyName )
			{
				ConfigListItemCollection items = new ConfigListItemCollection
				{
					new ConfigListItem( "PixelsOffset", 0 ),
					new ConfigListItem( "PixelsDirect", 1 ),
					new ConfigListItem( "DegreesDirect", 2 )
				};

				info.UpdateDropDownValues( items );
			}

			// The base handling runs for every property, including PanType after its values are
			// filled in, and its result is what this method returns.
			return base.OnAddEditableProperty( info );
		}

		/// <summary>
		/// Convert to a string.
		/// </summary>
		/// <returns>A string representation of this class.</returns>
		public override string ToString()
		{
			// This throws NullReferenceException if either expression has been set to null after
			// construction.
			return string.Format( "(ScreenPanMapData {0}, {1})", this.XExpression.Equation, this.YExpression.Equation );
		}

		/// <summary>
		/// Gets or sets the value of the property <c>PanType</c>.
		/// </summary>
		public int PanType
		{
			// PanType is a bare int and is not limited to 0..2 here; the list above only
			// constrains the editor.
			get { return this.GetValue<int>( PanTypeProperty ); }
			set { this.SetValue( PanTypeProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>XExpression</c>.
		/// </summary>
		public Expression XExpression
		{
			get { return this.GetValue<Expression>( XExpressionProperty ); }
			set { this.SetValue( XExpressionProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the value of the property <c>YExpression</c>.
		/// </summary>
		public Expression YExpression
		{
			get { return this.GetValue<Expression>( YExpressionProperty ); }
			set { this.SetValue( YExpressionProperty, value ); }
		}
	}
}
