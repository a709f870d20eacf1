using XUI;

namespace UI
{
    /// <summary>The menu page; the pages pushed on it show in its place.</summary>
    public class ModMenu : UIMod<ModMenu>
    {
    }
}
