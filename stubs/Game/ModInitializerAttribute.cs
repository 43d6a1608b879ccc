// Stand-in for the host game: only the members that the mod and its host call.
namespace MegaCrit.Sts2.Core.Modding;

/// <summary>Marks a mod's entry class; the host calls the static method that it names once, on load.</summary>
[System.AttributeUsage(System.AttributeTargets.Class)]
public sealed class ModInitializerAttribute : System.Attribute
{
    public ModInitializerAttribute(string methodName)
    {
        MethodName = methodName;
    }

    public string MethodName { get; }
}
