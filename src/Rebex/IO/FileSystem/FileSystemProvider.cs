/*
 * Base for filesystem providers that answer interface queries and disposal for themselves and for
 * a list of inner services. GetInterface returns the provider itself when it implements the
 * requested type, otherwise the first inner service that supplies it, otherwise null. Disposal
 * goes through DisposeHandler when one is set, else through DisposeCore, which runs Dispose(true)
 * at most once and by default disposes the inner services.
 */
using qbmws;
using System;
using System.Collections.Generic;

namespace Rebex.IO.FileSystem
{
	internal abstract class FileSystemProvider : IInterfaceProvider, IDisposable
	{
		private bool disposed;

		private Action disposeHandler;

		internal Action DisposeHandler
		{
			get
			{
				return disposeHandler;
			}
			set
			{
				disposeHandler = value;
			}
		}

		public abstract FileSystemProvider CreateChildFileSystem(NodePath directoryPath);

		public abstract FileSystemProvider CreateChildFileSystem(NodePath directoryPath, bool registerAsDrive);

		/// <summary>
		/// When a handler is set it replaces the normal path entirely, and DisposeCore is not
		/// called from here.
		/// </summary>
		public void Dispose()
		{
			Action action = DisposeHandler;
			if (action != null)
			{
				action();
			}
			else
			{
				DisposeCore();
			}
		}

		TInterface IInterfaceProvider.GetInterface<TInterface>()
		{
			return (this as TInterface) ?? FindInInnerServices<TInterface>();
		}

		internal virtual IEnumerable<IInterfaceProvider> GetInnerServices()
		{
			return new IInterfaceProvider[0];
		}

		internal VoidResult DisposeCore()
		{
			if (disposed)
			{
				return VoidResult.Value;
			}
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			disposed = true;
			return VoidResult.Value;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeInnerServices();
			}
		}

		private TInterface FindInInnerServices<TInterface>() where TInterface : class
		{
			foreach (IInterfaceProvider item in GetInnerServices())
			{
				TInterface val;
				if ((val = item.GetInterface<TInterface>()) != null)
				{
					return val;
				}
			}
			return null;
		}

		private void DisposeInnerServices()
		{
			foreach (IInterfaceProvider item in GetInnerServices())
			{
				IDisposable disposable = item.GetInterface<IDisposable>();
				// An inner service may hand back the provider itself, and skipping that case keeps
				// this method from recursing into its own Dispose.
				if (disposable != null && disposable != this)
				{
					disposable.Dispose();
				}
			}
		}
	}
}
