/*
 * Gathers the old, new and confirmation passwords as SecureString values and checks that none is
 * empty and that the confirmation matches the new password. UpdatePassword works on a worker
 * thread. It first puts the old password on the shared view model and logs in with it. Only if
 * that succeeds does it send the new password in an account update and then log in again with the
 * new password. The Boolean result switches to the channel manager screen or shows an error
 * status.
 */
using LanbeTro.Core;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Security;
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace LanbeTro.Windows.Spark.ViewModels
{
    public class PasswordViewModel : ViewModelBase<object, object>
    {
        private SecureString oldPassword;
        public SecureString PasswordOld
        {
            set
            {
                oldPassword = value;
                Validate();
                OnPropertyChanged("PasswordOld");
            }
            get
            {
                return oldPassword;
            }
        }

        private SecureString newPassword;
        public SecureString PasswordNew
        {
            set
            {
                newPassword = value;
                Validate();
                OnPropertyChanged("PasswordNew");
            }
            get
            {
                return newPassword;
            }
        }

        private SecureString newPasswordConfirmed;
        public SecureString PasswordNewConfirmed
        {
            set
            {
                newPasswordConfirmed = value;
                Validate();
                OnPropertyChanged("PasswordNewConfirmed");
            }
            get
            {
                return newPasswordConfirmed;
            }
        }

        /// <summary>
        /// Any exception inside the task, including one from the update call, is swallowed and
        /// reported as false.
        /// </summary>
        internal async Task<Boolean> UpdatePassword()
        {
            Boolean statusResponse = await Task<Boolean>.Run(() =>
            {
                try
                {
                    // The shared view model's Password is replaced before the login attempt, so it
                    // holds the old password even when the login fails.
                    SparkViewModel.SharedViewModel.Password = PasswordOld;
                    if (SparkViewModel.SharedViewModel.AttemptLoginInternal())
                    {
                        
                        SparkAccountDTO account = SparkAccountClient.SharedSparkClient.GetAccount();
                        // The server account object carries the new password as plain text,
                        // together with the UpdatePassword flag set below.
                        account.NewPassword = SecureLocalStrings.ToInsecureString(newPassword);
                        account.UpdatePassword = true;
                        SparkAccountClient.SharedSparkClient.UpdateAccount(account);
                        // After the update, the shared credentials are switched to the new
                        // password and the session logs in again. The result of that second login
                        // does not affect the value returned.
                        SparkViewModel.SharedViewModel.Password = PasswordNew;
                        SparkViewModel.SharedViewModel.AttemptLoginInternal();
                        return true;
                    }
                }
                catch
                {

                }
                return false;
            });
            if (statusResponse)
            {
                SparkViewModel.SharedViewModel.ShowUI(UIIndices.ChannelManager);
            }
            else
            {
                SparkViewModel.SharedViewModel.SetStatusText(true, "Error Updating Password");
            }
            return statusResponse;
        }

        /// <summary>
        /// As in the account view, CallerMemberName limits a setter's call to its own property, and
        /// "" checks all three.
        /// </summary>
        internal void Validate([CallerMemberName] String propertyName = "")
        {
            if (propertyName == "" || propertyName == "PasswordNewConfirmed")
            {
                if (PasswordNewConfirmed == null || PasswordNewConfirmed.Length == 0)
                {
                    AddError("PasswordNewConfirmed", "Password can not be empty.");
                }
                else if (!SecureLocalStrings.IsEqualTo(PasswordNewConfirmed, PasswordNew))
                {
                    AddError("PasswordNewConfirmed", "Password and Password Confirmation must match.");
                }
                else
                {
                    RemoveError("PasswordNewConfirmed");
                }
            }
            if (propertyName == "" || propertyName == "PasswordNew")
            {
                if (PasswordNew == null || PasswordNew.Length == 0)
                {
                    AddError("PasswordNew", "Password can not be empty.");
                }
                else
                {
                    RemoveError("PasswordNew");
                }
            }
            if (propertyName == "" || propertyName == "PasswordOld")
            {
                if (PasswordOld == null || PasswordOld.Length == 0)
                {
                    AddError("PasswordOld", "Password can not be empty.");
                }
                else
                {
                    RemoveError("PasswordOld");
                }
            }
        }


        /// <summary>
        /// No setter runs here, so the error list stays empty until a password property is first
        /// assigned.
        /// </summary>
        public PasswordViewModel() : base(null, null) { }
    }


}
