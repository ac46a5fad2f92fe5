// Marker for the Pixelplacement namespace (the Surge tweening plug-in, not here): the shop files import it
// and use nothing from it.
namespace Pixelplacement
{
    public static class Pixelplacement
    {
    }
}
