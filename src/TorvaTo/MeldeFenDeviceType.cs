/*
 * Declares MeldeFenDeviceType, an enumeration whose only member is MeldeFen.
 */
namespace TorvaTo
{
    public enum MeldeFenDeviceType
    {
        MeldeFen,
    }
}
