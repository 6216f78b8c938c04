/*
 * Code-behind for the main window's toolbar. Each button click becomes a plain event that a host
 * subscribes to, with the toolbar as sender. A set of properties lets the host enable, show or
 * highlight buttons and license notices without touching the controls. Most highlight properties
 * toggle a border's visibility. The Spark highlight also runs a pulsing colour animation on an
 * overlay button, and that overlay hides itself when the animation finishes or when it is clicked.
 * The license properties rewrite the warning label's text and toggle the expiry notice.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IxtaTix.ModernClient.Controls.Views.Main
{
	/// <summary>
	/// Interaction logic for MainWindowToolBar.xaml
	/// </summary>
	public partial class MainWindowToolBar : UserControl
	{
		public MainWindowToolBar()
		{
			this.InitializeComponent();
            // The field initializer for highlightAnimation runs before this constructor body, so
            // the animation already exists here. Hooking Completed once means every run started
            // from SparkHighlighted hides the overlay when it ends.
            highlightAnimation.Completed += HighlightAnimation_Completed;
		}

		/// <summary>
		/// Each event is raised from the matching Click handler below, with the toolbar as sender
		/// and the routed event args passed through. Subscribers can only tell which control was
		/// clicked by which event fired.
		/// </summary>
		public event EventHandler SparkClicked;
        public event EventHandler NewClicked;
        public event EventHandler OpenClicked;
        public event EventHandler SaveClicked;
        public event EventHandler SaveAsClicked;
        public event EventHandler CloseClicked;
        public event EventHandler FirmwareClicked;
        public event EventHandler RemoteClicked;
        public event EventHandler ToolsClicked;
        public event EventHandler ConsoleClicked;
        public event EventHandler AboutClicked;
        public event EventHandler OfflineClicked;
	    private bool firmwareHighlighted;
        private bool sparkHighlighted;
        private bool consoleHighlighted;
        /// <summary>
        /// No From value is set, so the animation starts from the brush's current colour and pulses
        /// toward the system highlight colour at half opacity (alpha 128 of 255). One second out
        /// and one second back with AutoReverse, repeated three times, gives about six seconds
        /// before Completed fires. The highlight colour is read once, when the toolbar is
        /// constructed.
        /// </summary>
        ColorAnimation highlightAnimation = new ColorAnimation() { To = Color.FromArgb(128, SystemColors.HighlightColor.R, SystemColors.HighlightColor.G, SystemColors.HighlightColor.B), Duration = TimeSpan.FromSeconds(1), AutoReverse = true, RepeatBehavior = new RepeatBehavior(3) };
        private bool licenseExpired;
        private int licenseDaysRemaining;

        public int LicenseDaysRemaining
	    {
	        get { return this.licenseDaysRemaining;}
            set
	        {
	            this.licenseDaysRemaining = value;

	            // Positive values mean days left. Zero or negative means days past expiry, counted
	            // against a 30-day allowance: -5 gives 30 + -5 = 25 more days, and 0 gives 30.
	            if (this.licenseDaysRemaining > 0)
	            {
                    this.ExpiredWarning.Content = $"Your IxtaTix Configuration Studio license will expire in {this.licenseDaysRemaining} days.  Renew so you won't miss out!";
                }
                else
	            {
                    this.ExpiredWarning.Content = $"Your IxtaTix Configuration Studio license has expired, but you can continue to use it temporarily for {30 + this.licenseDaysRemaining} more days.  Renew so you won't miss out!";
                }
	        }
	    }

        public int LicenseWarningHeight
	    {
	        get
	        {
	            // Height is a double. Convert.ToInt32 rounds to the nearest integer with halves
	            // going to the even neighbour, so 24.5 reports 24 and 25.5 reports 26.
	            return Convert.ToInt32(this.ExpiredWarning.Height);
	        }
	    }

	    public bool LicenseIsExpiredVisible
	    {
	        get { return this.licenseExpired; }
	        set
	        {
	            this.licenseExpired = value;

	            // Collapsed rather than Hidden, so the notice takes no layout space when it is
	            // off.
	            if (value)
	            {
                    this.LicenseExpiredNotice.Visibility = Visibility.Visible;
                }
                else
	            {
                    this.LicenseExpiredNotice.Visibility = Visibility.Collapsed;
                }
            }
	    }

        public bool FirmwareHighlighted
        {
            get { return this.firmwareHighlighted; }
            set
            {
                this.firmwareHighlighted = value;

                if (value)
                {
                    this.FirmwareBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    this.FirmwareBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        public bool SparkHighlighted
        {
            get { return this.sparkHighlighted; }
            set
            {
                this.sparkHighlighted = value;

                // Animating a frozen Freezable throws, and a brush set from a resource or style
                // may be frozen. So before any BeginAnimation call, the background is replaced
                // with an unfrozen clone, or with a new brush when none is set. This runs on both
                // branches because clearing the animation also calls BeginAnimation.
                if (this.SparkButtonHighlight.Background is null)
                {
                    this.SparkButtonHighlight.Background = new SolidColorBrush(); 
                }
                else
                {
                    if (this.SparkButtonHighlight.Background.IsFrozen)
                    {
                        this.SparkButtonHighlight.Background = this.SparkButtonHighlight.Background.Clone();
                    }
                }

                if (value)
                {

                    // The overlay is made visible again so that a repeat highlight shows even
                    // after the Completed handler hid it. The cast below assumes the Background is
                    // a SolidColorBrush; the brush created above meets this when none was set.
                    this.SparkBorder.Visibility = this.SparkButtonHighlight.Visibility = Visibility.Visible;

                    ((SolidColorBrush)(this.SparkButtonHighlight.Background)).BeginAnimation(SolidColorBrush.ColorProperty, this.highlightAnimation);
                }
                else
                {
                    // Passing null to BeginAnimation removes the running animation, so the brush
                    // falls back to its unanimated colour.
                    this.SparkBorder.Visibility = this.SparkButtonHighlight.Visibility = Visibility.Collapsed;
                    ((SolidColorBrush)(this.SparkButtonHighlight.Background)).BeginAnimation(SolidColorBrush.ColorProperty, null);
                }
            }
        }

        /// <summary>
        /// Hides only the overlay. SparkBorder and the sparkHighlighted flag stay as set, so
        /// SparkHighlighted still reads true after the pulse ends.
        /// </summary>
        private void HighlightAnimation_Completed(object sender, EventArgs e)
        {
            this.SparkButtonHighlight.Visibility = Visibility.Collapsed;
        }

        public bool ConsoleHighlighted
        {
            get { return this.consoleHighlighted; }
            set
            {
                this.consoleHighlighted = value;

                if (value)
                {
                    this.ConsoleBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    this.ConsoleBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The Enabled and Visible properties below hold no state of their own. They read and write
        /// the buttons directly, so they always reflect the live control.
        /// </summary>
        public bool OpenEnabled
	    {
	        get { return this.OpenButton.IsEnabled; }
	        set { this.OpenButton.IsEnabled = value; }
	    }

	    public bool SparkVisible
	    {
	        // Only Visible counts as shown, so a button set to Hidden elsewhere reads as false.
	        get { return this.SparkButton.Visibility == Visibility.Visible;}
	        set
	        {
	            if (value)
	            {
	                this.SparkButton.Visibility = Visibility.Visible;
	            }
	            else
	            {
	                this.SparkButton.Visibility = Visibility.Collapsed;
                }
	        }
	    }

        public bool SparkEnabled
	    {
	        get { return this.SparkButton.IsEnabled; }
	        set { this.SparkButton.IsEnabled = value; }
	    }

        public bool SaveEnabled
        {
            get { return this.SaveButton.IsEnabled; }
            set { this.SaveButton.IsEnabled = value; }
        }

        public bool SaveAsEnabled
	    {
	        get { return this.SaveAsButton.IsEnabled; }
	        set { this.SaveAsButton.IsEnabled = value; }
	    }

        public bool CloseEnabled
	    {
	        get { return this.CloseButton.IsEnabled; }
	        set { this.CloseButton.IsEnabled = value; }
	    }

        public bool FirmwareEnabled
	    {
	        get { return this.FirmwareButton.IsEnabled; }
	        set { this.FirmwareButton.IsEnabled = value; }
	    }

        public bool ToolsEnabled
	    {
	        get { return this.ToolsButton.IsEnabled; }
	        set { this.ToolsButton.IsEnabled = value; }
	    }

        public bool RemoteEnabled
	    {
	        get { return this.RemoteButton.IsEnabled; }
	        set { this.RemoteButton.IsEnabled = value; }
	    }

        public bool ConsoleEnabled
	    {
	        get { return this.ConsoleButton.IsEnabled; }
	        set { this.ConsoleButton.IsEnabled = value; }
	    }

        public bool AboutEnabled
	    {
	        get { return this.AboutButton.IsEnabled; }
	        set { this.AboutButton.IsEnabled = value; }
	    }

        private void NewButton_Click(object sender, RoutedEventArgs e)
        {
            this.NewClicked?.Invoke(this, e);
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.SaveClicked?.Invoke(this, e);
	    }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.OpenClicked?.Invoke(this, e);
	    }

        private void SaveAsButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.SaveAsClicked?.Invoke(this, e);
	    }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.CloseClicked?.Invoke(this, e);
	    }

        private void FirmwareButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.FirmwareClicked?.Invoke(this, e);
	    }

        private void RemoteButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.RemoteClicked?.Invoke(this, e);
	    }

        private void ToolsButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.ToolsClicked?.Invoke(this, e);
	    }

        private void ConsoleButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.ConsoleClicked?.Invoke(this, e);
	    }

        private void AboutButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.AboutClicked?.Invoke(this, e);
	    }

        /// <summary>
        /// The overlay sits over the Spark button while it pulses. A click on it hides the overlay
        /// and then raises the same SparkClicked event as the button itself.
        /// </summary>
        private void SparkButtonHighlight_Click(object sender, RoutedEventArgs e)
	    {
	        this.SparkButtonHighlight.Visibility = Visibility.Collapsed;
	        SparkButton_Click(sender, e);
	    }

        private void SparkButton_Click(object sender, RoutedEventArgs e)
        {
            this.SparkClicked?.Invoke(this, e);
        }

        private void OfflineButton_Click(object sender, RoutedEventArgs e)
	    {
	        this.OfflineClicked?.Invoke(this, e);
	    }
    }
}
