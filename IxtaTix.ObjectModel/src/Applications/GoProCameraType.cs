/*
 * Internal enumerations for camera model, video resolution, frame rate, shooting mode and
 * time-lapse interval. None has an access modifier, so all five are internal to the assembly.
 * Every member is numbered from 0 by declaration order, with no explicit values.
 */
namespace IxtaTix.ObjectModel.Applications
{
    enum GoProCameraModels
    {
        CameraModelHero3,
        CameraModelHero4,
        CameraModelHeroPlus,
        CameraModelHero4Session,
    }

    enum GoProVideoResolution
    {
        GoProResolutionWVGA,
        GoProResolution720,
        GoProResolution960,
        GoProResolution1080,
        GoProResolution1440,
        GoProResolution27K,
        GoProResolution4k,
        GoProResolution27KCin,
        GoProResolution4kCin,
        GoProResolution1080SuperView,
        GoProResolution720SuperView,
        GoProResolution27K43,
    }

    enum GoProVideoFPS
    {
        GoProFPS12,
        GoProFPS15,
        GoProFPS24,
        GoProFPS25,
        GoProFPS30,
        GoProFPS48,
        GoProFPS50,
        GoProFPS60,
        GoProFPS100,
        GoProFPS120,
        GoProFPS240,
        /// <summary>
        /// Frame rate values do not follow rate order: after GoProFPS240 at 10 come GoProFPS12_5 at
        /// 11, GoProFPS90 at 12 and GoProFPS80 at 13.
        /// </summary>
        GoProFPS12_5,
        GoProFPS90,
        GoProFPS80,
    }

    enum GoProVideoShootingModes
    {
        ShootingModeVideo,
        ShootingModeSinglePhoto,
        ShootingModeMultiPhoto,
        ShootingModeTimeLapsePhoto,
    }

    enum GoProTimeLapseInterval
    {
        GoProTL0_5,
        GoProTL1,
        GoProTL2,
        GoProTL5,
        GoProTL10,
        GoProTL30,
        GoProTL60,
    }
}
