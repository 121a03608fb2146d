/*
 * Concrete profile that adds nothing to DeviceProfileBase; its constructor only calls the base
 * constructor.
 */
using UnityEngine;


public class DeviceProfile : DeviceProfileBase
{
    public DeviceProfile() : base()
    {
    }
}
