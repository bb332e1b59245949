// Stand-in for Unity Ads (UnityEngine.Advertisements): the game only imports the namespace.
namespace UnityEngine.Advertisements
{
    // Stand-in placeholder: C# needs a type in the namespace for the game's using to compile.
    internal class Placeholder
    {
    }
}
