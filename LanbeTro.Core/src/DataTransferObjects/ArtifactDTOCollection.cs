namespace LanbeTro.Core.DataTransferObjects
{
    /// <summary>
    /// Team Collection.
    /// </summary>
    public class TeamDTOCollection : System.Collections.Generic.List<TeamDTO>
    {
        /// <summary>
        ///  Constructor.
        /// </summary>
        public TeamDTOCollection() 
        {

        }
    }

    /// <summary>
    /// Artifact Collection.
    /// </summary>
    public class ArtifactDTOCollection : System.Collections.Generic.List<ArtifactDTO>
    {
        /// <summary>
        ///  Constructor.
        /// </summary>
        public ArtifactDTOCollection() 
        {

        }
    }
}
