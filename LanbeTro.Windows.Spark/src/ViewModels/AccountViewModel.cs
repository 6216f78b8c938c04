/*
 * Loads the account being edited from the channel manager's EditAccountDTO into three editable
 * name and email fields, and flags each one as an error while it is empty. UpdateAccount logs in
 * again on a worker thread, fetches the server's account and overwrites its names and email with
 * the edited values. It then saves the account and writes it back to EditAccountDTO. The status
 * string it returns starts with "Success" or "Error", and that prefix decides whether the channel
 * manager screen is shown.
 */
using LanbeTro.Core;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace LanbeTro.Windows.Spark.ViewModels
{
    public class AccountViewModel: ViewModelBase<object, object>
    {
        /// <summary>
        /// UpdateAccount reads this backing field directly rather than through the property.
        /// </summary>
        private string firstName;
        /// <summary>
        /// Validate runs before the change notification, so a listener reacting to it already sees
        /// this property's updated error state.
        /// </summary>
        public String FirstName
        {
            set
            {
                firstName = value;
                Validate();
                OnPropertyChanged("FirstName");
            }
            get
            {
                return firstName;
            }
        }

        private string lastName;
        public String LastName
        {
            set
            {
                lastName = value;
                Validate();
                OnPropertyChanged("LastName");
            }
            get
            {
                return lastName;
            }
        }

        private string emailAddress;
        public String EmailAddress
        {
            set
            {
                emailAddress = value;
                Validate();
                OnPropertyChanged("EmailAddress");
            }
            get
            {
                return emailAddress;
            }
        }

        /// <summary>
        /// Everything from login to save runs inside Task.Run and turns any exception into the
        /// error string, so this method returns a message instead of throwing on network or login
        /// failures.
        /// </summary>
        internal async System.Threading.Tasks.Task<String> UpdateAccount()
        {
            String statusResponse = await System.Threading.Tasks.Task<String>.Run(() =>
            {
                try
                {
                    if (SparkViewModel.SharedViewModel.AttemptLoginInternal())
                    {
                        SparkAccountDTO newAccount = SparkAccountClient.SharedSparkClient.GetAccount();
                        // This is computed before Email is overwritten. For example, a server
                        // value of "a@x" and an edited value of "b@x" give true, which selects the
                        // message about a confirmation email.
                        bool emailChange = (newAccount.Email != emailAddress);
                        newAccount.LastName = lastName;
                        newAccount.FirstName = firstName;
                        newAccount.Email = emailAddress;
                        SparkAccountClient.SharedSparkClient.UpdateAccount(newAccount);
                        // Storing the saved account back into EditAccountDTO means a later
                        // AccountViewModel constructor starts from these values.
                        SparkViewModel.SharedViewModel.ChannelManagerViewModel.EditAccountDTO = newAccount;
                        return emailChange ? "Success: You should receive an email shortly to confirm your email address change." : "Success: Your information has been updated.";
                    }
                    else
                    {
                        return "Error: An error occurred updating your information.";
                    }
                }
                catch
                {
                    return "Error: An error occurred updating your information.";
                }
            });
            // Only the text of the message carries the outcome here, so both message strings must
            // keep their "Success" and "Error" prefixes.
            if (statusResponse.Contains("Success"))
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
        /// Inside a property setter, CallerMemberName supplies that property's name, so a setter
        /// rechecks only its own field. Passing "" explicitly checks all three fields.
        /// </summary>
        internal void Validate([CallerMemberName] String propertyName = "")
        {
            if (propertyName == "" || propertyName == "FirstName")
            {
                if (FirstName == null || FirstName.Length == 0)
                {
                    AddError("FirstName", "First Name can not be empty.");
                }
                else
                {
                    RemoveError("FirstName");
                }
            }
            if (propertyName == "" || propertyName == "LastName")
            {
                if (LastName == null || LastName.Length == 0)
                {
                    AddError("LastName", "Last Name can not be empty.");
                }
                else
                {
                    RemoveError("LastName");
                }
            }
            if (propertyName == "" || propertyName == "EmailAddress")
            {
                if (EmailAddress == null || EmailAddress.Length == 0)
                {
                    AddError("EmailAddress", "Email Address can not be empty.");
                }
                else
                {
                    RemoveError("EmailAddress");
                }
            }
        }

        /// <summary>
        /// Each assignment goes through its setter, so a field that arrives null or empty is
        /// already marked as an error when the view model is created.
        /// </summary>
        public AccountViewModel() : base(null, null)
        {
            SparkAccountDTO editAccount = SparkViewModel.SharedViewModel.ChannelManagerViewModel.EditAccountDTO;
            LastName = editAccount.LastName;
            FirstName = editAccount.FirstName;
            EmailAddress = editAccount.Email;
        }
    }
}
