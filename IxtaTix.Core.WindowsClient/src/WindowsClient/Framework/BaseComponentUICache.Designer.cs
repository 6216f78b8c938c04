namespace IxtaTix.WindowsClient.Framework
{
    partial class BaseComponentUICache
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
