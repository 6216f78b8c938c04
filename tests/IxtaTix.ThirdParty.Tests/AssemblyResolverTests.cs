using System;
using System.IO;
using System.Reflection;
using IxtaTix.ThirdParty;

namespace IxtaTix.ThirdParty.Tests
{
    public class AssemblyResolverTests
    {
        [Fact]
        public void AnAssemblyThatIsNotEmbeddedStaysUnresolved()
        {
            AssemblyResolver.Initialize();
            // None of the listed third-party assemblies ships embedded: the resolver finds none and the load fails as usual.
            Assert.Throws<FileNotFoundException>(() => Assembly.Load("MindFusion.Diagramming.WinForms, Version=1.0.0.0"));
        }
    }
}
