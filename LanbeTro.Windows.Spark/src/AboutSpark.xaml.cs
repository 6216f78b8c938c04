/*
 * Control whose close button returns the app to the channel manager by telling the shared view
 * model which screen to show.
 */
using LanbeTro.Windows.Spark.ViewModels;
using System.Windows.Controls;

namespace LanbeTro.Windows.Spark
{
    /// <summary>
    /// Interaction logic for AboutSpark.xaml
    /// </summary>
    public partial class AboutSpark : UserControl
    {
        public AboutSpark()
        {
            InitializeComponent();
        }

        private void ButtonClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // This control never hides itself; closing is a request to the shared view model.
            SparkViewModel.SharedViewModel.ShowUI(UIIndices.ChannelManager);
        }
    }
}
