namespace LanbeTro.Core.DataTransferObjects
{
    /// <summary>
    /// Artifact DTO.
    /// </summary>
    public class ArtifactDTO : DataTransferObjectBase
    {
        /// <summary>
        /// Team Id.
        /// </summary>
        public System.Guid TeamID { get; set; }

        /// <summary>
        /// Artifact Name.
        /// </summary>
        public string ArtifactName { get; set; }

        /// <summary>
        /// Artifact Group.
        /// </summary>
        public string ArtifactGroup { get; set; }

        /// <summary>
        /// Artifact Creator.
        /// </summary>
        public string ArtifactCreator { get; set; }

        /// <summary>
        /// Artifact Token.
        /// </summary>
        public string ArtifactToken { get; set; }

        /// <summary>
        ///  Constructor.
        /// </summary>
        public ArtifactDTO() : base()
        {

        }
    }
}
