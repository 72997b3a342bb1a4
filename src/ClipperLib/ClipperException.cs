/*
 * Internal exception type that only passes its description message on to System.Exception.
 */
namespace ClipperLib {
	internal class ClipperException : System.Exception {
		public ClipperException(string description) : base(description) {
		}
	}
}
