/*
 * Event data that carries one ColorHandler.RGB value, stored by the constructor and then exposed
 * read-only.
 */
using System;



namespace IxtaTix.WindowsClient.Framework
{
    class ColorChangedEventArgs : EventArgs
    {
        private ColorHandler.RGB mRGB;

        public ColorChangedEventArgs(ColorHandler.RGB RGB)
        {
            mRGB = RGB;
        }

        public ColorHandler.RGB RGB
        {
            get { return mRGB; }
        }
    }
}
