/*
 * Describes the display size and density, defaulting to 800x480 at 96 DPI, and reads the requested
 * rotation from an environment variable each time it is asked.
 */
using Ahsoka.Services.LayerManager;
using Ahsoka.Utility;

namespace Ahsoka.System.Hardware;

/// <summary>
///   Provides information about the target's display (screen)  
/// </summary>
public class ScreenInfo: ICanDeserializeBase
{
    public int ScreenWidth { get; set; } = 800;
    public int ScreenHeight { get; set; } = 480;
    public int ScreenDpi { get; set; } = 96;
    public ScreenInfo()
    {
    }

    /// <summary>
    /// Gets the display's prefered orientation
    /// </summary>
    public Orientation CurrentOrientation
    {
        get
        {
            // The variable name becomes APP_ENV_ORIENTATION; any value other than exactly 180, 90
            // or 270, including unset, gives the default orientation.
            var envVar = Environment.GetEnvironmentVariable("app_env_orientation".ToUpperInvariant());
            if(envVar == "180")
            {
                return Orientation.Rotate180;
            }
            if(envVar == "90")
            {
                return Orientation.Rotate90;
            }
            if (envVar == "270")
            {
                return Orientation.Rotate270;
            }
            return Orientation.DefaultOrientation;
        }
    }

    /// <summary>
    /// Receives camel-case property names; int.Parse throws on non-numeric text, and unknown names
    /// are ignored, so the defaults stay in place.
    /// </summary>
    internal override void SetProperty(string propertyName, string value)
    {
        if (propertyName == "screenWidth")
        {
            ScreenWidth = int.Parse(value);
            return;
        }
        if (propertyName == "screenHeight")
        {
            ScreenHeight = int.Parse(value);
            return;
        }

        if (propertyName == "screenDpi")
        {
            ScreenDpi = int.Parse(value);
        }
    }
}
