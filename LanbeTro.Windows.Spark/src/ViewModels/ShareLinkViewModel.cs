/*
 * Backs a share-link view that fetches a download token for the currently selected subscription
 * release. Setting Expiration validates it, raises change notification, then requests a fresh
 * token. GenerateDownloadToken sets InProgress for the duration of a background call to the shared
 * client and stores the first token returned. The constructor requests a token at once, with no
 * expiration set.
 */
using LanbeTro.Core;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using System;

namespace LanbeTro.Windows.Spark.ViewModels
{
    public class ShareLinkViewModel : ViewModelBase<object, object>
    {
        DateTime? expiration;
        string downloadToken;
        bool inProgress = false;


        public DateTime? Expiration
        {
            get
            {
                return this.expiration;
            }
            set
            {
                this.expiration = value;
                // CallerMemberName passes "Expiration" here, so only this setter actually runs the
                // expiration check.
                Validate();
                OnPropertyChanged();
                GenerateDownloadToken();

            }
        }

        public string DownloadToken
        {
            get
            {
                return this.downloadToken;
            }
            set
            {
                this.downloadToken = value;
                // Validate receives "DownloadToken", which matches no branch, so nothing is
                // checked.
                Validate();
                OnPropertyChanged();
            }

        }

        public bool InProgress
        {
            get
            {
                return this.inProgress;
            }
            set
            {
                this.inProgress = value;
                Validate();
                OnPropertyChanged();
            }
        }


        public ShareLinkViewModel() : base(null, null)
        {
            GenerateDownloadToken();
        }

        /// <summary>
        /// Returns void, so callers continue before the token arrives; each Expiration change
        /// starts another request.
        /// </summary>
        internal async void GenerateDownloadToken()
        {
            this.InProgress = true;
            await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // A null Expiration is sent as DateTime.MaxValue, meaning no expiry is
                    // requested.
                    var release = SparkAccountClient.SharedSparkClient.GetDownloadToken(SparkViewModel.SharedViewModel.ChannelManagerViewModel.SelectedSubscription.SelectedSubscriptionRelease.ModelObject.ReleaseID, Expiration ?? DateTime.MaxValue);

                    // With an empty result, the previous DownloadToken is kept.
                    if (release.Contents.Count > 0)
                        this.DownloadToken = release.Contents[0].DownloadToken;
                }
                catch { };

            });

            // Reached whether or not the request succeeded, because exceptions are caught inside
            // the task.
            this.InProgress = false;

        }

        internal void Validate([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (propertyName == "" || propertyName == nameof(Expiration))
            {
                if (this.Expiration.HasValue)
                {
                    // An expiration earlier than the local current time, such as yesterday,
                    // records the error and returns before it could be cleared.
                    if (DateTime.Compare(this.Expiration.Value, DateTime.Now) < 0)
                    {
                        AddError(nameof(Expiration), "Expiration must be in the future.");
                        return;
                    }
                }
                RemoveError(nameof(Expiration));
            }
        }
    }
}
