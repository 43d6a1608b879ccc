// The host game's part and no more: it makes the game node and a run, loads the mod as the game
// does and fires the game's events named by its arguments, in order.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Godot;
using MegaCrit.Sts2.Core.Context;
using MegaCrit.Sts2.Core.Entities.Creatures;
using MegaCrit.Sts2.Core.Entities.Players;
using MegaCrit.Sts2.Core.GameActions.Multiplayer;
using MegaCrit.Sts2.Core.Hooks;
using MegaCrit.Sts2.Core.Modding;
using MegaCrit.Sts2.Core.Models.Characters;
using MegaCrit.Sts2.Core.Nodes;
using MegaCrit.Sts2.Core.Nodes.Rooms;
using MegaCrit.Sts2.Core.Nodes.Screens.Settings;
using MegaCrit.Sts2.Core.Rooms;
using MegaCrit.Sts2.Core.Runs;

namespace ChaosMod.Example;

/// <summary>
/// Everything here is static and shared, so every test and every event fired works on the same
/// game, players and run.
/// </summary>
public static class Host
{
    /// <summary>
    /// Constructing this node also makes it NGame.Instance, so code that looks up the game node
    /// finds this one.
    /// </summary>
    public static readonly NGame Game = new NGame();
    public static readonly NSettingsScreen Settings = new NSettingsScreen();
    public static readonly Player Me = new Player(1, new Regent());
    /// <summary>A remote player, also the Regent: only who is local tells the two apart.</summary>
    public static readonly Player Ally = new Player(2, new Regent());
    public static readonly Creature Monster = new Creature(null);
    /// <summary>
    /// Must stay below Me and Ally: static initializers run in textual order, so above them it
    /// would receive two nulls.
    /// </summary>
    public static readonly RunState Run = new RunState(Me, Ally);

    static Host()
    {
        Engine.GetMainLoop().Root.AddChild(Game);
        Game.AddChild(Settings);
        // NetId 1 becomes the local player, so only Me's creature and cards owned by Me count as
        // local.
        LocalContext.NetId = Me.NetId;
    }

    public static void Main(string[] args)
    {
        // The mod loads before any event so its patches are in place; an unknown name throws and
        // stops the events after it.
        LoadMod();
        foreach (string name in args)
        {
            Fire(name);
        }
    }

    /// <summary>Finds the type marked ModInitializer in the mod's assembly and calls the method it names.</summary>
    public static void LoadMod()
    {
        Assembly mod = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "ChaosMod.dll"));
        foreach (Type type in mod.GetTypes())
        {
            // Types without the attribute are skipped. The named method must be public, because
            // GetMethod(string) finds only public methods. It must also be static and take no
            // arguments, because Invoke passes no target and no arguments.
            if (type.GetCustomAttribute<ModInitializerAttribute>() is { } entry)
            {
                type.GetMethod(entry.MethodName)!.Invoke(null, null);
            }
        }
    }

    /// <summary>
    /// combat, hit:&lt;me|ally|monster&gt;:&lt;unblocked&gt;:&lt;overkill&gt;, death:&lt;me|ally&gt;[:prevented], victory,
    /// room:&lt;type&gt;, settings[:&lt;volume&gt;:&lt;scale&gt;:&lt;x&gt;:&lt;y&gt;].
    /// </summary>
    public static void Fire(string name)
    {
        Console.WriteLine("> " + name);
        string[] part = name.Split(':');
        switch (part[0])
        {
            case "combat":
                // The room node is in place before the hook fires. A second combat with no victory
                // in between replaces the instance and leaves the old node under Game.
                NCombatRoom.Instance = new NCombatRoom();
                Game.AddChild(NCombatRoom.Instance);
                Hook.BeforeCombatStart(Run, null);
                break;
            case "hit":
                // "hit:me:6:0" gives Me's creature 6 unblocked and 0 overkill damage, always dealt
                // by Monster.
                var result = new DamageResult { UnblockedDamage = int.Parse(part[2]), OverkillDamage = int.Parse(part[3]) };
                Hook.AfterDamageReceived(new PlayerChoiceContext(), Run, null, CreatureOf(part[1]), result, default, Monster, null);
                break;
            case "death":
                // Only a third part that is exactly "prevented" marks the removal as prevented.
                Hook.AfterDeath(Run, null, CreatureOf(part[1]), part.Length > 2 && part[2] == "prevented", 1f);
                break;
            case "victory":
                Hook.AfterCombatVictory(Run, null, new CombatRoom());
                // The hook runs while the room is still up; then the node is freed. A victory with
                // no combat frees nothing.
                NCombatRoom.Instance?.QueueFree();
                NCombatRoom.Instance = null;
                break;
            case "room":
                Hook.AfterRoomEntered(Run, new MapRoom(Enum.Parse<RoomType>(part[1])));
                break;
            case "settings":
                Settings.OnSubmenuOpened();
                // Flattens the screen's grandchildren; for the mod's container these alternate
                // label and slider, in the order they were added.
                var controls = Settings.GetChildren().SelectMany(child => child.GetChildren()).ToList();
                for (int i = 0; i + 1 < controls.Count; i += 2)
                {
                    var slider = (HSlider)controls[i + 1];
                    string line = "  " + ((Label)controls[i]).Text + ": " + slider.Value;
                    // Pair k takes argument 1 + k. "settings:0.5:1.5:10:-20" drags the four
                    // sliders to 0.5, 1.5, 10 and -20, and missing arguments leave those sliders
                    // untouched.
                    if (part.Length > 1 + i / 2)
                    {
                        // Invariant culture parses 0.5 the same under any locale; Drag clamps and
                        // steps the value, then ends the drag.
                        slider.Drag(double.Parse(part[1 + i / 2], CultureInfo.InvariantCulture));
                        line += " -> " + slider.Value;
                    }

                    Console.WriteLine(line);
                }

                break;
            default:
                throw new ArgumentException("Unknown event: " + name);
        }
    }

    private static Creature CreatureOf(string who)
    {
        // Anything but "me" or "ally", a typo included, names Monster.
        return who switch { "me" => Me.Creature, "ally" => Ally.Creature, _ => Monster };
    }

    /// <summary>A room of any type, as the map makes them.</summary>
    private sealed class MapRoom : AbstractRoom
    {
        public MapRoom(RoomType roomType)
            : base(roomType)
        {
        }
    }
}
