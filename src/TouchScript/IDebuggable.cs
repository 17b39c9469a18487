namespace TouchScript
{
	/// <summary>
	/// Objects implementing this interface can set debug mode to visualise debug output.
	/// </summary>
	public interface IDebuggable
	{
		/// <summary>
		/// Gets or sets whether debug mode is on.
		/// </summary>
		/// <value> <c>true</c> if debug mode is on; otherwise, <c>false</c>. </value>
		bool DebugMode { get; set; }
	}
}
