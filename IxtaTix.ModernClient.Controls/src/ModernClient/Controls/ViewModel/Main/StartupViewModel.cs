/*
 * Runs the startup screen: view 0 is shown after a missing or failed login, view 1 when ShowSplash
 * is set, and view 2 while startup work runs. The constructor starts CheckExistingLogin, which
 * tries the stored refresh token on a background thread; on success it goes straight on to
 * CloseUI, otherwise it waits for LoginAction. CloseUI loads feature and hardware settings, runs
 * PrepareSpark, fades out MainControl and completes the task returned by WaitForStartComplete,
 * which callers await to learn whether startup succeeded. UIEnabled also drives the spinner.
 * PasswordControl and MainControl must be assigned before the commands or CloseUI run.
 */
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Framework;
using LanbeTro.Core.Security;

using MahApps.Metro.Controls;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using static IxtaTix.ObjectModel.IxtaTixSparkService;
using SparkClientLogin = LanbeTro.Core.Framework.SparkClientLogin;

using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    public class StartupViewModel : ViewModelBase<object, object>
    { 
        /// <summary>
        /// LoginAction reads the password straight from this control.
        /// </summary>
        public PasswordBox PasswordControl { get; internal set; }
        public FrameworkElement MainControl { get; internal set; }

        private bool uiEnabled;
        private string loginName;
        private Visibility spinnerVisible;
        private SparkLoginType loginStatus;
        private int selectedView;

        public SparkLoginType LoginStatus
        {
            get { return loginStatus; }
            set
            {
                loginStatus = value;
                OnPropertyChanged(nameof(LoginStatus));
            }
        }

        public string LoginName
        {
            get
            {
                return loginName;
            }
            set
            {
                // Null is stored as an empty string, so reads never return null.
                loginName = value == null ? string.Empty : value;
            }
        }

        public int SelectedView
        {
            get { return selectedView; }
            set
            {
                selectedView = value;
                OnPropertyChanged(nameof(SelectedView));
            }
        }

        public bool UIEnabled
        {
            get
            {
                return uiEnabled;
            }
            set
            {
                uiEnabled = value;
                OnPropertyChanged(nameof(UIEnabled));

                // The spinner is visible exactly while the UI is disabled, because every UIEnabled
                // write also sets it.
                SpinnerVisible = !uiEnabled ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility SpinnerVisible { 
            get { return spinnerVisible; }
            set
            {
                spinnerVisible = value;
                OnPropertyChanged(nameof(SpinnerVisible));
            } 
        }

        public bool ShowSplash { get; set; }

        public bool NewReleaseAvailable { get; set; }

        public int DaysUntilLicenseExpires
        {
            get
            {
                // Gives whole days rounded to nearest, ties to even: 2.5 days left gives 2, 3.5
                // gives 4. An expiry date in the past gives a negative number.
                return Convert.ToInt32((SparkAccountClient.SharedSparkClient.LicenseExpiresDate - DateTime.Now).TotalDays);
            }
        }

        /// <summary>
        /// Completed by CloseUI with TrySetResult, so only the first completion counts and later
        /// ones are ignored.
        /// </summary>
        TaskCompletionSource<bool>  resultSource = new TaskCompletionSource<bool>();

        public StartupViewModel() : base(null, null)
        {
            // CheckExistingLogin is async void and returns at its first await, so the constructor
            // finishes while the token check runs.
            CheckExistingLogin();
            // CodeBase is a URI, so its path is unescaped (%20 becomes a space) before FileInfo
            // finds the assembly's folder, and "Binaries" is appended to that folder.
            ObjectModel.IxtaTixSparkService.BinariesDirectory = System.IO.Path.Combine(new System.IO.FileInfo(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().GetName().CodeBase).Path)).Directory.FullName, "Binaries");
        }

        public Task<bool> WaitForStartComplete()
        {
            return resultSource.Task;
        }

        async void CheckExistingLogin()
        {
            UIEnabled = false;
            SelectedView = 2;


            // The delay and the token call run on the thread pool; the await resumes on the
            // caller's context, so the property writes that follow happen there. Any exception
            // becomes NotLoggedIn.
            LoginStatus = await Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(1000);
                    return IsRefreshTokenValid();
                }
                catch (Exception ex)
                {
                    return SparkLoginType.NotLoggedIn;
                }
            });
            if (LoginStatus != SparkLoginType.NotLoggedIn)
            {
                // With the splash enabled, the flow stops at view 1 until AcknowledgeAction
                // continues it.
                if (ShowSplash)
                {
                    SelectedView = 1;
                    UIEnabled = true;
                    return;
                }
                SelectedView = 2;
                try
                {
                    await CloseUI(true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Startup has failed.  {ex.Message}");
                    SelectedView = 0;
                }
            }
            else
                SelectedView = 0;

            UIEnabled = true;
        }

        async Task<SparkLoginType> Login(SecureString password)
        {
            // Runs on the thread pool; a successful login replaces the stored refresh token.
            var r = await Task.Run(() => {
                try
                {
                    SparkClientLogin.SparkRefreshToken = SparkAccountClient.SharedSparkClient.LoginToSpark(ObjectModel.IxtaTixSparkService.Host, SparkEndPointType.Azure, SecurityGroopType.RoleBased, LoginName, password).Refresh;

                    return SparkLoginType.LoggedIn;
                }
                catch (WebException webException)
                {
                    // A 401 or 400 response means the credentials were rejected, so there is no
                    // offline fallback.
                    if (webException.Response is HttpWebResponse response && (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.BadRequest))
                        return SparkLoginType.NotLoggedIn;

                    // Other web failures fall back to the previously stored refresh token; if it
                    // is still valid, the session continues offline.
                    var auth = new AuthorizationDTO { Refresh = SparkClientLogin.SparkRefreshToken };

                    if (SparkAccountClient.SharedSparkClient.IsRefreshTokenStillValid(auth))
                    {
                        MessageBox.Show("Access is unavailable.  Working offline.");
                        return SparkLoginType.Offline;
                    }
                    else
                        return SparkLoginType.NotLoggedIn;
                } 

            });

            // Writes the field directly, so no notification fires here; callers assign the result
            // to LoginStatus, which notifies.
            return loginStatus = r;
        }

        async Task<bool> PrepareSpark()
        {
            var found = false;
            // The lambda's result becomes NewReleaseAvailable, while the method returns found,
            // which is set inside the lambda only when the version check passes.
            NewReleaseAvailable =  await Task.Run(() =>
            {
                // Dependencies are initialised for every login status, including Offline; release
                // checks follow only when logged in.
                ObjectModel.IxtaTixSparkService.InitDependencies(GetThisRelease(out _, GetVersion()));


                var newReleaseFound = false;
                if (LoginStatus == SparkLoginType.LoggedIn)
                {
                    try
                    {
                        // check for new release version
                        var subscribedReleases = SparkAccountClient.SharedSparkClient.GetSubscribedReleases();
                        var firstRelease = subscribedReleases?.FirstOrDefault(x => x.ChannelName == ObjectModel.IxtaTixSparkService.Channel.ReleaseChannelName);
                        // If the account has no subscription to the current channel, one is added
                        // through an account update and the releases are queried again.
                        if (firstRelease == null)
                        {
                            var availableReleases = SparkAccountClient.SharedSparkClient.GetAvailableReleases();
                            var releaseInfo = availableReleases?.FirstOrDefault(x => x.ChannelID == ObjectModel.IxtaTixSparkService.Channel.Id);

                            if (releaseInfo != null)
                            {
                                var account = SparkAccountClient.SharedSparkClient.GetAccount();
                                var subscription = new SparkSubscriptionDTO() { ChannelID = releaseInfo.ChannelID, ReleaseName = releaseInfo.ReleaseName };
                                account.Subscriptions.Add(subscription);

                                SparkAccountClient.SharedSparkClient.UpdateAccount(account);

                                subscribedReleases = SparkAccountClient.SharedSparkClient.GetSubscribedReleases();
                                firstRelease = subscribedReleases?.FirstOrDefault(x => x.ChannelName == releaseInfo.ChannelName);
                            }
                        }

                        if (System.Version.TryParse(firstRelease?.Releases?.FirstOrDefault()?.ContainerVersion, out Version Version))
                            newReleaseFound = Version > Assembly.GetEntryAssembly().GetName().Version;


                        var thisVersion = new Version(Assembly.GetEntryAssembly().GetName().Version.Major, Assembly.GetEntryAssembly().GetName().Version.Minor, Assembly.GetEntryAssembly().GetName().Version.Build).ToString();

                        // Builds with JIT tracking skip the prefix check. Otherwise, if no release
                        // matches, an error is shown and found stays false, so startup completes
                        // with false.
                        if (!IsAssemblyDebugBuild(Assembly.GetEntryAssembly()) && !firstRelease.Releases.Any(x => x.ContainerVersion.StartsWith(thisVersion)))
                            MessageBox.Show($"A different user privilege is required to access to this version of IxtaTix.  Version {thisVersion} did not match found version.", "User Access", MessageBoxButton.OK, MessageBoxImage.Error);
                        else
                            found = true;
                  }
                    catch (Exception ex)
                    {
                        // Any failure in the release checks leaves found false and reports no new
                        // release.
                        newReleaseFound = false;
                    }
                }

                return newReleaseFound;
            });
            return found;

        }

        public bool IsAssemblyDebugBuild(System.Reflection.Assembly assembly)
        {
             // Builds are told apart by a DebuggableAttribute with JIT tracking enabled.
             return assembly.GetCustomAttributes(false).OfType<DebuggableAttribute>().Any(da => da.IsJITTrackingEnabled);
        }

        public async Task<bool> CloseUI(bool result)
        {
            // When false, as from CancelAction, all setup is skipped and the startup task
            // completes with false.
            if (result)
            {
                UIEnabled = false;
                ConfigurationService.IsAllInstallation = SparkAccountClient.SharedSparkClient.IsAuthorizedForFeature("all");
                HardwareDefinitionBase.LoadDefinitions();

                // The outcome of PrepareSpark replaces result, so WaitForStartComplete reports
                // whether the version check passed.
                result = await PrepareSpark();

                await Task.Delay(1000);
                UIEnabled = true;
            }            

            MainControl.AnimateControlVisibility(AnimationExtensions.TransitionSpeed.Normal, 0, false);
            // Waits for the fade to play before the waiting caller resumes.
            await Task.Delay(500);
            resultSource.TrySetResult(result);

            // Always true; the startup outcome is reported only through resultSource.
            return true;
        }

        /// <summary>
        /// Exceptions from LoginWithRefreshToken propagate to the caller; on success the stored
        /// refresh token is replaced with the new one.
        /// </summary>
        public SparkLoginType IsRefreshTokenValid()
        {
            //setup auth for authorization check
            var auth = new AuthorizationDTO() { Refresh = SparkClientLogin.SparkRefreshToken };

            SparkClientLogin.SparkRefreshToken = SparkAccountClient.SharedSparkClient.LoginWithRefreshToken(ObjectModel.IxtaTixSparkService.Host, auth).Refresh;

            return SparkLoginType.LoggedIn;
        }

        public ICommand LoginAction
        {
            get
            {
                // Each read of this property builds a new command object.
                return new ViewModelDelegateCommand(async () =>
                {
                    try
                    {
                        // The password is read before the UI is disabled.
                        var password = PasswordControl.Password.ToSecureString();
                        UIEnabled = false;
                        LoginStatus = await Login(password);
                        // On failure the login form stays on view 0 with the UI re-enabled, so the
                        // user can try again.
                        if (LoginStatus == SparkLoginType.NotLoggedIn)
                        {
                            MessageBox.Show($"Login has failed.  Either the user name or the password is not recognized or server is not available.");
                            UIEnabled = true;
                            return;
                        }
                        if (ShowSplash)
                        {
                            SelectedView = 1;
                            UIEnabled = true;
                            return;
                        }
                        SelectedView = 2;
                        await CloseUI(true);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"Startup has failed.  {ex.Message}");
                        SelectedView = 0;
                        UIEnabled = true;
                    }
                });
            }
        }

        public ICommand CancelAction
        {
            get
            {
                return new ViewModelDelegateCommand(async () =>
                {
                    try
                    {
                        // Cancelling marks the user as not logged in and completes startup with
                        // false; exceptions are swallowed.
                        LoginStatus = SparkLoginType.NotLoggedIn;
                        await CloseUI(false);
                    }
                    catch (Exception ex)
                    {

                    }
                });
            }
        }

        public ICommand AcknowledgeAction
        {
            get
            {
                return new ViewModelDelegateCommand(async () =>
                {
                    try
                    {
                        // Continues from the splash to the progress view and runs the remaining
                        // startup.
                        SelectedView = 2;
                        await CloseUI(true);
                    }
                    catch (Exception ex)
                    {


                    }
                });
            }
        }
    }
}
