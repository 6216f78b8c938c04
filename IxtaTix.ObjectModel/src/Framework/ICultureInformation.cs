using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// Interface for ModelObjects that reference text or images to declare their presence.
    /// </summary>
    public interface ICultureInformation
    {
        /// <summary>
        /// Each entity reports the strings, images and expressions it uses, so they can be gathered
        /// across the model.
        /// </summary>
        StringsList GatherStrings();
        ImagesList GatherImages();
        Dictionary<string, int> GatherExpressions();
    }
}
