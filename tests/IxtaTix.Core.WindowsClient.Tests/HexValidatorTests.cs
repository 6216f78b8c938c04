/*
 * Checks HexValidator.ValidateHexKeyPress: a hex letter passes and is upper-cased in place, while
 * a non-hex key is marked Handled so WinForms drops it.
 */
using System.Windows.Forms;
using IxtaTix.WindowsClient.Framework.Utility;

namespace IxtaTix.Core.WindowsClient.Tests
{
    public class HexValidatorTests
    {
        [WindowsFact]
        public void HexKeysPassAndLowerCaseBecomesUpper_OtherKeysAreBlocked()
        {
            KeyPressEventArgs hex = new KeyPressEventArgs('b');
            HexValidator.ValidateHexKeyPress(hex);
            Assert.False(hex.Handled);
            Assert.Equal('B', hex.KeyChar);

            KeyPressEventArgs other = new KeyPressEventArgs('g');
            HexValidator.ValidateHexKeyPress(other);
            Assert.True(other.Handled);
        }
    }
}
