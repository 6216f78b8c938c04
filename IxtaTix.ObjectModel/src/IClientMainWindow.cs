/*
 * Lets object-model code drive the client main window, which also serves as an IWin32Window owner
 * for dialogs. Through it, callers control progress display (a spinner with text and percentage,
 * plus an abort button) and the configuration's close, save and validate steps. It also covers
 * reference searches, a console of validation messages, a hosted dialog panel and requests to
 * suspend or resume binding.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;


namespace IxtaTix.ObjectModel
{
    public interface IClientMainWindow : IWin32Window
    {
        bool AbortButtonVisible
        {
            get;
            set;
        }

        bool SpinnerVisible
        {
            get;
            set;
        }

        String SpinnerText
        {
            get;
            set;
        }

        int SpinnerPercentage
        {
            get;
            set;
        }

        bool LoadEnabled
        {
            get;
            set;
        }
        void CloseConfiguration();
        bool SaveConfiguration();
        void RefreshUI();

        bool ValidateConfig();
        /// <summary>
        /// The single-entity and list overloads share the doClear flag, which defaults to true when
        /// it is omitted.
        /// </summary>
        void FindAllReferences(EntityBase searchItem, bool doClear = true);
        void FindAllReferences(List<EntityBase> searchItems, bool doClear = true);

        void OpenTextEditor(StringInstanceSet value);

        bool ConsoleShown
        {
            get;
            set;
        }

        void AddConsoleMessage(ValidationError errorItem);
        void ClearConsoleMessages();

        void ShowDialogPanel(Control newControl);
        void CloseDialogPanel();

        void RequestResumeBinding();
        void RequestSuspendBinding();
    }

}
