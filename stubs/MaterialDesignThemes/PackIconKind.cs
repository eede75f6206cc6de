// Stand-in for MaterialDesignThemes.Wpf.PackIconKind (MaterialDesignThemes, a WPF package that
// NuGet here does not serve): the icon names the core's activities use. Off Windows only.
namespace MaterialDesignThemes.Wpf;

public enum PackIconKind
{
    Placeholder,
    Attach,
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
    LinkBox,
    Pencil,
    Play,
    SourceFork,
    Stop,
    TextBoxOutline,
    TickCircle,
    UnionBox,
}
