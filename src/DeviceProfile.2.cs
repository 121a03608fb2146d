/*
 * Concrete profile that adds nothing beyond calling the DeviceProfileBase constructor.
 */
using UnityEngine;

public class DeviceProfile : DeviceProfileBase {

	public DeviceProfile() : base() 
	{
	}

}
