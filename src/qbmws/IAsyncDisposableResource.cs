/*
 * Stands for a resource whose release runs asynchronously, as a task.
 */
using System.Threading.Tasks;
namespace qbmws
{
	internal interface IAsyncDisposableResource
	{
		Task DisposeAsync();
	}
}
