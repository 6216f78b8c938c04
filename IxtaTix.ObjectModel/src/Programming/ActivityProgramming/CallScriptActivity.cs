/*
 * Diagram step that refers to a script by a string key and resolves that key to a display name
 * through the current configuration.
 */
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class CallScriptActivity : DiagramActivity
    {
        public static readonly EntityClass CallScriptClass = new EntityClass("CallScriptActivity");

        public static readonly EntityPointerProperty ScriptProperty = new EntityPointerProperty(302, "Script");
        public string Script
        {
            get { return GetValue<string>(ScriptProperty); }
            set { SetValue(ScriptProperty, value); }
        }

        public override string ComponentType => @"Script";

        /// <summary>
        /// Matches Script against each script's GuidAsString; no match, or a matching script with a
        /// null name, yields "&lt;Not Mapped&gt;".
        /// </summary>
        public string ScriptName => ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts.FirstOrDefault(x => x.GuidAsString == Script)?.Name ?? @"<Not Mapped>";

        public CallScriptActivity()
        {
        }

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
        }
    }
}
