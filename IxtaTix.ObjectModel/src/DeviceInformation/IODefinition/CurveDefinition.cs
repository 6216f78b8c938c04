/*
 * Describes an I/O conversion curve. It holds a cubic polynomial whose coefficients are cut back
 * to the chosen order, a list of X/Y fit points, an optional override expression and input and
 * output unit names. While editing, the fit points live in an ordinary list. SerializationStarted
 * sorts them and packs them into the CurveFitData byte property, and DeserializationComplete
 * unpacks those bytes into the list again, so both methods must keep the same 8-byte layout. For
 * the two device formats, serialization also finds a conversion from InputUnit to OutputUnit in
 * the current configuration and stores it as a multiplier and an added constant.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class CurveDefinition : EntityBase, ICoefficientCurveData, IHasName, IExpressionConstants, ICacheable
    {
        #region EntityClass
        public readonly static EntityClass CurveDefinitionClass = new EntityClass("CurveDefinition");
        #endregion

        #region Properties
        public readonly static EntityProperty NameProperty = new EntityProperty(200, nameof(Name), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public readonly static EntityProperty GroupProperty = new EntityProperty(201, nameof(Group), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public readonly static EntityProperty CurveSelectorIDProperty = new EntityProperty(202, nameof(CurveSelectorID));
        public readonly static EntityProperty Coefficient3Property = new EntityProperty(203, nameof(Coefficient3));
        public readonly static EntityProperty Coefficient2Property = new EntityProperty(204, nameof(Coefficient2));
        public readonly static EntityProperty Coefficient1Property = new EntityProperty(205, nameof(Coefficient1));
        public readonly static EntityProperty Coefficient0Property = new EntityProperty(206, nameof(Coefficient0));       
        public readonly static EntityProperty InputUnitProperty = new EntityProperty(209, nameof(InputUnit), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public readonly static EntityProperty OutputUnitProperty = new EntityProperty(210, nameof(OutputUnit), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        /// <summary>
        /// ConversionMultiply and ConversionPostAdd are recomputed in SerializationStarted for the
        /// large and small device formats, so any value set on them beforehand is replaced when
        /// such a serialization begins.
        /// </summary>
        public readonly static EntityProperty ConversionMultiplyProperty = new EntityProperty(212, nameof(ConversionMultiply), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat) { IgnoreInChangeNotification = true };
        public readonly static EntityProperty ConversionPostAddProperty = new EntityProperty(213, nameof(ConversionPostAdd), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat) { IgnoreInChangeNotification = true };
        public readonly static EntityProperty CurveFitDataProperty = new EntityProperty(214, nameof(CurveFitData), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public readonly static EntityProperty PolynomialOrderProperty = new EntityProperty(215, nameof(PolynomialOrder), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public readonly static ExpressionEntityProperty ExpressionOverrideProperty = new ExpressionEntityProperty(216, nameof(ExpressionOverride)) { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        public override string ToString()
        {
            return this.Name;
        }
        public int CurveSelectorID
        {
            get => GetValue<int>(CurveSelectorIDProperty);
            set => SetValue(CurveSelectorIDProperty, value);
        }

        public string Name
        {
            get => GetValue<string>(NameProperty);
            set => SetValue(NameProperty, value);
        }       
        public string InputUnit
        {
            get => GetValue<string>(InputUnitProperty);
            set => SetValue(InputUnitProperty, value);
        }
       
        public string OutputUnit
        {
            get => GetValue<string>(OutputUnitProperty);
            set => SetValue(OutputUnitProperty, value);
        }
        public string Group
        {
            get => GetValue<string>(GroupProperty);
            set => SetValue(GroupProperty, value);
        }
        /// <summary>
        /// Highest Power Coefficient
        /// </summary>
        public double Coefficient3
        {
            get => GetValue<double>(Coefficient3Property);
            set => SetValue(Coefficient3Property, value);
        }

        public double Coefficient2
        {
            get => GetValue<double>(Coefficient2Property);
            set => SetValue(Coefficient2Property, value);
        }

        public double Coefficient1
        {
            get => GetValue<double>(Coefficient1Property);
            set => SetValue(Coefficient1Property, value);
        }

        /// <summary>
        /// Lowest Power Coefficient
        /// </summary>
        public double Coefficient0
        {
            get => GetValue<double>(Coefficient0Property);
            set => SetValue(Coefficient0Property, value);
        }
        public int PolynomialOrder
        { 
            get => GetValue<int>(PolynomialOrderProperty);
            // The new order is stored first and then read back through the getter. Each
            // coefficient above that order is then reset to zero. Example: order 1 zeroes
            // Coefficient3 and Coefficient2 and keeps Coefficient1 and Coefficient0. Order 3 or
            // above zeroes nothing, and a negative order zeroes all four. Raising the order again
            // does not bring back cleared values.
            set
            {
                SetValue(PolynomialOrderProperty, value);

                if (this.PolynomialOrder < 3)
                    this.Coefficient3 = 0;
                if (this.PolynomialOrder < 2)
                    this.Coefficient2 = 0;
                if (this.PolynomialOrder < 1)
                    this.Coefficient1 = 0;
                if (this.PolynomialOrder < 0)
                    this.Coefficient0 = 0;
            } 
        }

        public byte[] CurveFitData
        {
            get => GetValue<byte[]>(CurveFitDataProperty);
            set => SetValue(CurveFitDataProperty, value);
        }

        /// <summary>
        /// A plain list, not an entity property. It is stored only through CurveFitData, which
        /// SerializationStarted fills from it.
        /// </summary>
        public List<CurveFitPoint> CurveFitPoints { get; set; }
        public float ConversionMultiply { get => GetValue<float>(ConversionMultiplyProperty); set => SetValue(ConversionMultiplyProperty, value); }
        public float ConversionPostAdd { get => GetValue<float>(ConversionPostAddProperty); set => SetValue(ConversionPostAddProperty, value); }
        public Expression ExpressionOverride { get => GetValue<Expression>(ExpressionOverrideProperty); set => SetValue(ExpressionOverrideProperty, value); }

        #endregion

        /// <summary>
        /// The order is set before the coefficients, so a new curve is a full cubic with every
        /// coefficient zero. It also gets an empty point list and an empty override expression,
        /// which SerializationStarted reads without a null check.
        /// </summary>
        public CurveDefinition()
        {
            this.Name = "Curve Definition";
            this.InputUnit = "raw";
            this.OutputUnit = "raw";
            this.PolynomialOrder = 3;
            this.Coefficient0 = 0;
            this.Coefficient1 = 0;
            this.Coefficient2 = 0;
            this.Coefficient3 = 0;
            CurveFitPoints = new List<CurveFitPoint>();
            ExpressionOverride = new Expression();
        }
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            //copy curve fit data into bytes
            CurveFitPoints.Sort();
            // The point list has just been sorted in place by X, since CurveFitPoint compares X
            // only. The packed bytes therefore run in ascending X, and the caller's list stays in
            // that new order.
            base.SerializationStarted(serializer);
            // Each point takes 8 bytes: X as a 4-byte float at offset 8*i and Y at 8*i+4, in
            // BitConverter's machine byte order. Example: three points give 24 bytes, and the
            // second point's Y fills bytes 12 to 15. No points give an empty array, not null.
            byte[] data = new byte[8 * CurveFitPoints.Count];
            for (int x = 0; x < CurveFitPoints.Count; x++)
            {
                Array.Copy(BitConverter.GetBytes(CurveFitPoints[x].X), 0, data, 8 * x, 4);
                Array.Copy(BitConverter.GetBytes(CurveFitPoints[x].Y), 0, data, 8 * x + 4, 4);
            }
            // A non-empty override expression sets CurveFitData to null, so no points are stored.
            // DeserializationComplete then returns early and the point list stays empty.
            if (string.IsNullOrEmpty(ExpressionOverride.UIExpression))
            {
                CurveFitData = data;
            }
            else
            {
                CurveFitData = null;
            }            

            //client side or config file
            if (serializer.Format == SerializerFormats.LargeDeviceFormat || serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                //calculate multiply and post add values
                this.ConversionMultiply = 0;
                this.ConversionPostAdd = 0;
                string fromUnit = this.InputUnit;
                string toUnit = this.OutputUnit;
                // For the device formats this needs ConfigurationService.CurrentConfiguration to
                // be loaded, because it is used without a check. A found conversion supplies
                // PreMultipliedAdd as ConversionPostAdd and Multiplier as ConversionMultiply.
                UnitConversion uc = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(fromUnit, toUnit); //lets figure out how to convert the input to the output
                if (uc != null)
                {
                    this.ConversionPostAdd = uc.PreMultipliedAdd;
                    this.ConversionMultiply = uc.Multiplier;
                }
                else
                {
                    // With no conversion for the unit pair, the values fall back to identity:
                    // multiply by 1, add 0.
                    this.ConversionPostAdd = 0;
                    this.ConversionMultiply = 1;
                }
            }
        }
        /// <summary>
        /// Rebuilds the points once the base class has loaded the properties. Points are appended
        /// to the existing list, which the constructor creates empty, so a new instance ends with
        /// just the stored points.
        /// </summary>
        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {

            base.DeserializationComplete(entityDataSerializer, element);
            byte[] data = CurveFitData;
            if (data == null)
                return;
            // Integer division drops trailing bytes: a 20-byte array yields two points and its
            // last 4 bytes are not read.
            for (int i = 0; i < data.Length / 8; i++)
            {
                CurveFitPoint cpt = new CurveFitPoint
                {
                    X = BitConverter.ToSingle(data, 8 * i),
                    Y = BitConverter.ToSingle(data, 8 * i + 4)
                };
                CurveFitPoints.Add(cpt);
            }
        }
        #region IExpressionConstants
        /// <summary>
        /// Supplies the values that expressions get for the CurveEnumValues constants: False is 0,
        /// True is 1 and CurrentIOValue is 0, each as a float. Writing through the indexer replaces
        /// any entries already present.
        /// </summary>
        public virtual void GetConstants(Dictionary<Enum, object> constants)
        {            
            constants[CurveEnumValues.False] = (float)0;
            constants[CurveEnumValues.True] = (float)1;
            constants[CurveEnumValues.CurrentIOValue] = (float)0;
        }
        public Type EnumerationType => typeof(CurveEnumValues);
        #endregion      
    }
}
