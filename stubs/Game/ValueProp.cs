// Stand-in for the host game: only the members that the mod and its host call.
namespace MegaCrit.Sts2.Core.ValueProps;

[System.Flags]
public enum ValueProp
{
}
