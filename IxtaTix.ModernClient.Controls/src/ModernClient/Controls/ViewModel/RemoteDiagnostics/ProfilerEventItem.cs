/*
 * Wraps a ProfilerEvent for binding, exposing its unsigned counters as int and mapping Duration
 * onto CcmBlockDuration.
 */
using IxtaTix.Core.ProfilerProto;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    public class ProfilerEventItem : ViewModelBase<ProfilerEvent, EventViewerViewModel>
    {
        public string Name
        {
            get { return ModelObject.Name; }
            set { ModelObject.Name = value; }
        }

        public int Id
        {
            // The cast is unchecked by default, so an Id above int.MaxValue reads as negative, and
            // a negative value written back becomes a large uint.
            get { return (int)ModelObject.Id; }
            set { ModelObject.Id = (uint)value; }
        }

        public int Count
        {
            get { return (int)ModelObject.Count; }
            set { ModelObject.Count = (uint)value; }
        }

        public float Duration
        {
            get { return ModelObject.CcmBlockDuration; }
            set { ModelObject.CcmBlockDuration = value; }
        }

        public ProfilerEventItem(ProfilerEvent profilerEvent, EventViewerViewModel parent) : base(profilerEvent, parent)
        {
        }
    }
}
