// Stand-in for the host's enums (MovieMaker.Models.Model, its EnumType namespace, OperationFlow and
// UICommon.EnumType). One kind that the host's layers name differently shares one value.
namespace MovieMaker.Models.Model
{
    public enum ClipType
    {
        video,
        voice
    }

    public enum MaterialType
    {
        Media,
        Filter,
        MotionFilter
    }
}

namespace MovieMaker.Models.Model.EnumType
{
    public enum TimeLineItemType
    {
        Media,
        Image,
        LocalResoure = Image,
        Animation = Image,
        Title,
        TextResoure = Title,
        Text = Title,
        Sound,
        Music = Sound,
        Transition,
        Edited
    }

    public enum PlayStatus
    {
        Play,
        stop
    }

    public enum MessageTokenType
    {
        EventCenterRaise,
        SaveTextEditMessage,
        ClipPropertiesChange,
        PropertyEditChanged,
        PropertyTextReplace
    }

    public enum TransitionType
    {
        FadeThrough,
        Dissolve,
        WipeLeft,
        WipeRight,
        SlideUp,
        ZoomIn
    }
}

namespace MovieMaker.Models.OperationFlow
{
    public enum ModulesStatus
    {
        Unselect
    }
}

namespace MovieMaker.UICommon.EnumType
{
    public enum TimeLineTokenType
    {
        UpToBasic,
        UpdateEdit,
        UpToMusic,
        RotationEdit,
        VideoSpeedEdit,
        PreviewExtremeToStart,
        TransitionProperty
    }
}
