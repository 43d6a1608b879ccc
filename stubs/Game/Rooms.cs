// Stand-in for the host game: only the members that the mod and its host call.
namespace MegaCrit.Sts2.Core.Rooms;

public enum RoomType
{
    Monster,
    RestSite,
    Shop
}

public abstract class AbstractRoom
{
    protected AbstractRoom(RoomType roomType)
    {
        RoomType = roomType;
    }

    public RoomType RoomType { get; }
}

public class CombatRoom : AbstractRoom
{
    public CombatRoom()
        : base(RoomType.Monster)
    {
    }
}
