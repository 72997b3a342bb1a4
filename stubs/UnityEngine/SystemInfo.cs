// Stand-in for the Unity engine's SystemInfo and DeviceType (UnityEngine): a fixed desktop device.
namespace UnityEngine
{
	public enum DeviceType
	{
		Handheld,
		Desktop
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "0000000000000000"; } }
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return "host"; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		/// <summary>
		/// Follows supportsAccelerometer in this stub, unlike Unity, which reports the running
		/// platform's device type.
		/// </summary>
		public static DeviceType deviceType { get { return supportsAccelerometer ? DeviceType.Handheld : DeviceType.Desktop; } }
		public static bool supportsAccelerometer { get; internal set; }
	}
}
