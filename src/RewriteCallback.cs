/*
 * Declares a single parameterless callback that reports its outcome as a boolean.
 */
namespace RegCompact.NET
{
	public interface RewriteCallback
	{
		bool Callback();
	}
}
