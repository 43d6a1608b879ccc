// Stand-in for the host game: only the members that the mod and its host call.
using System.Runtime.CompilerServices;

namespace MegaCrit.Sts2.Core.Nodes.Screens.Settings;

public class NSettingsScreen : Godot.Control
{
    /// <summary>Called each time a settings submenu opens; mods patch it.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSubmenuOpened()
    {
    }
}
