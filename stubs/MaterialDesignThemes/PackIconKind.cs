// Stand-in for MaterialDesignThemes.Wpf.PackIconKind (MaterialDesignThemes, a WPF package that
// NuGet here does not serve): the icon names the core's activities use. Off Windows only.
namespace MaterialDesignThemes.Wpf;

public enum PackIconKind
{
    CallSplit,
    ClockFast,
    Console,
    ContentDuplicate,
    DatabaseOutline,
    Eye,
    Eyedropper,
    FileDelimited,
    FileDelimitedOutline,
    Filter,
    Paperclip,
    LinkBox,
    Pencil,
    Play,
    Shape,
    SourceFork,
    Stop,
    TextBoxOutline,
    TickCircle,
    VectorUnion,
}
