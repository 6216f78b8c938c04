/*
 * Wraps a ProfilerProcess for the profiler list, adding a rounded CPU figure and a readable memory
 * size to the raw fields.
 */
using IxtaTix.Core.ProfilerProto;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    public class ProfilerProcessItem : ViewModelBase<ProfilerProcess, ProfilerViewerViewModel>
    {
        public string Name
        {
            get { return ModelObject.Name; }
            set { ModelObject.Name = value; }
        }

        public int Id
        {
            get { return (int)ModelObject.Id; }
            set { ModelObject.Id = (uint)value; }
        }

        public float CpuPercent
        {
            // Rounded to two places on every read, so 12.3456 reads as 12.35. The stored value
            // keeps full precision, but any sums built from this property add the rounded figures.
            get { return (float)System.Math.Round(ModelObject.CpuPercent, 2); }
            set { ModelObject.CpuPercent = value; }
        }

        public int MemoryUsage
        {
            get { return (int)ModelObject.MemoryUsage; }
            set { ModelObject.MemoryUsage = (uint)value; }
        }

        //Format to Bytes, KB/MB
        public string FormattedMemoryUsage
        {
            get
            {
                // Uses the raw unsigned value with thresholds of 1024 and 1048576. For example,
                // 1000 gives "1000 bytes", 1536 gives "1.5 KB" and 3145728 gives "3.0 MB". The
                // decimal separator comes from the current culture.
                if (ModelObject.MemoryUsage < 1024)
                {
                    return $"{ModelObject.MemoryUsage} bytes";
                }
                else if (ModelObject.MemoryUsage < 1048576)
                {
                    return $"{(ModelObject.MemoryUsage / 1024.0):0.0} KB";
                }
                else
                {
                    return $"{(ModelObject.MemoryUsage / (1048576.0)):0.0} MB";
                }
            }
        }

        public ProfilerProcessItem(ProfilerProcess process, ProfilerViewerViewModel parent) : base(process, parent)
        {
        }
    }
}
