// Stands in for Unity Analytics' AcquisitionType and StoreType: plain enums; the recorded events
// carry their values.
namespace UnityEngine.Analytics
{
	public enum AcquisitionType
	{
		Soft,
		Premium
	}

	public enum StoreType
	{
		Soft,
		Premium
	}
}
