/*
 * Holds one expression entity whose formula is stored as UTF-8 bytes in ExpressionData.
 * ExpressionUI is the editable text form. Reading it decodes the bytes and passes them through
 * ExpressionManagement.ConvertPostfixExpressionToInfix. Writing it runs the text through
 * ExpressionManagement.GetUnityRPNString and stores the encoded result.
 */
using System;
using System.Text;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityHeaders;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    public class UnityExpression : UnityEntityBase, IUnityDataProvider
    {
        #region Property Fields
        public static readonly EntityClass UnityExpressionClass = new EntityClass(typeof(UnityExpression).Name, (int)UnityType.UnityExpression) { Label = "Unity Expression" };
        static UnityExpression()
        {
            UnityEntityBase.RemoveEntityProperties(UnityExpressionClass);
        }

        public static readonly EntityProperty ExpressionIDProperty = new EntityProperty(0xca, "ExpressionID");
        public Int16 ExpressionID
        {
            get { return GetValue<Int16>(ExpressionIDProperty); }
            set { SetValue(ExpressionIDProperty, value); }
        }

        public static readonly EntityProperty DescriptionProperty = new EntityProperty(0xcb, "Description");
        public String Description
        {
            get { return GetValue<String>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public static readonly EntityProperty ExpressionDataProperty = new EntityProperty(0xcc, "ExpressionData");
        public Byte[] ExpressionData
        {
            get { return GetValue<Byte[]>(ExpressionDataProperty); }
            set { SetValue(ExpressionDataProperty, value); }
        }

        public String ExpressionUI
        {
            get
            {
                return ExpressionManagement.ConvertPostfixExpressionToInfix(System.Text.Encoding.UTF8.GetString(ExpressionData));
            }
            set
            {
                // If conversion or encoding throws, the empty catch swallows the exception,
                // ExpressionData keeps its old bytes and no notification is raised.
                try
                {
                    var rString = ExpressionManagement.GetUnityRPNString(value);
                    // A null result becomes an empty string, so ExpressionData is set to zero
                    // bytes rather than null.
                    if (rString == null) rString = String.Empty;
                    ExpressionData = System.Text.Encoding.UTF8.GetBytes(rString);
                    // Raised by hand because ExpressionUI is computed and has no entity property
                    // of its own.
                    RaiseNotifyPropertyChanged("ExpressionUI");                    
                }
                catch { }
            }
        }
        #endregion


    }
}
