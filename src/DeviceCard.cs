/*
 * Holds DeviceCard, an empty class with only a parameterless constructor.
 */
namespace Valtero
{
    public class DeviceCard
    {
        public DeviceCard()
        {
        }

    }
}
