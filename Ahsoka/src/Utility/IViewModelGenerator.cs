using Ahsoka.Installer;
using System.Collections.Generic;
using System.Text;

namespace Ahsoka.Utility
{
    /// <summary>
    /// Interface for generating header and implementation of ViewModel Classes.
    /// </summary>
    public interface IViewModelGenerator
    {
        /// <summary>
        /// Generators to use for this ViewModel.
        /// </summary>
        List<string> SupportedGenerators { get; }

        /// <summary>
        /// Gets the supported type to generate this ViewModel.
        /// </summary>
        /// <value>The supported type.</value>
        ApplicationType SupportedType { get; }

        /// <summary>
        /// Extend Header Generation.
        /// </summary>
        /// <param name="generatorOutput">Generator output.</param>
        /// <param name="nameSpace">Name space.</param>
        /// <param name="isHeader">If set to <c>true</c> is header.</param>
        void ExtendHeader(StringBuilder generatorOutput, string nameSpace, bool isHeader);

        /// <summary>
        /// Extends file after constructor generation.
        /// </summary>
        /// <param name="generatorOutput">Generator output.</param>
        /// <param name="nameSpace">Name space.</param>
        void ExtendConstructor(StringBuilder generatorOutput, string nameSpace);

        /// <summary>
        /// Extends file after class generation.
        /// </summary>
        /// <param name="generatorOutput">Generator output.</param>
        /// <param name="className">Class name.</param>
        void ExtendAfterClassOutput(StringBuilder generatorOutput, string className);

        /// <summary>
        /// Extend Setter.
        /// </summary>
        /// <param name="generatorOutput">Generator output.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="dataType">Data type.</param>
        void ExtendSetter(StringBuilder generatorOutput, string propertyName, string dataType);

        /// <summary>
        /// Extend Methods.
        /// </summary>
        /// <param name="generatorOutput">Generator output.</param>
        /// <param name="className">Class name.</param>
        /// <param name="isHeader">If set to <c>true</c> is header.</param>
        void ExtendMethods(StringBuilder generatorOutput, string className, bool isHeader);
    }
}
