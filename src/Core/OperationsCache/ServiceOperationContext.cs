/*
 * Gives each service operation a key/value bag that flows with the async execution context. The
 * constructor makes the new instance Current for the calling flow through AsyncLocal. The bag
 * lives in a static ConditionalWeakTable keyed by the instance and is created on the first Set.
 * Dispose drops the bag and clears Current, and after that every data method throws
 * ObjectDisposedException.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;

namespace VALNEVIK.Huxley.Services.Core.OperationsCache;

public sealed class ServiceOperationContext : IDisposable
{
	/// <summary>
	/// A value set inside an async method flows to the code it calls or awaits, but its caller does
	/// not see it once the method returns.
	/// </summary>
	private static readonly AsyncLocal<ServiceOperationContext> _currentContext = new AsyncLocal<ServiceOperationContext>();

	private static readonly ConditionalWeakTable<ServiceOperationContext, ConcurrentDictionary<string, object>> _cwt = new ConditionalWeakTable<ServiceOperationContext, ConcurrentDictionary<string, object>>();

	private bool _disposed;

	public static ServiceOperationContext Current => _currentContext.Value;

	public Guid ContextId { get; }

	public string OperationName { get; }

	public ServiceOperationContext(string operationName)
	{
		if (operationName == null)
		{
			throw new ArgumentNullException("operationName");
		}
		if (string.IsNullOrWhiteSpace(operationName))
		{
			throw new ArgumentOutOfRangeException("operationName");
		}
		ContextId = Guid.NewGuid();
		OperationName = operationName;
		_currentContext.Value = this;
	}

	public bool TryGetContextData<TValue>(string key, out TValue value)
	{
		if (_disposed)
		{
			throw new ObjectDisposedException(typeof(ServiceOperationContext).FullName);
		}
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		if (string.IsNullOrWhiteSpace(key))
		{
			throw new ArgumentOutOfRangeException("key");
		}
		// A missing bag or key returns false with default; a stored value of another type makes
		// the cast throw InvalidCastException.
		if (_cwt.TryGetValue(this, out var value2) && value2.TryGetValue(key, out var value3))
		{
			value = (TValue)value3;
			return true;
		}
		value = default(TValue);
		return false;
	}

	public void SetContextData<TValue>(string key, TValue value)
	{
		if (_disposed)
		{
			throw new ObjectDisposedException(typeof(ServiceOperationContext).FullName);
		}
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		if (string.IsNullOrWhiteSpace(key))
		{
			throw new ArgumentOutOfRangeException("key");
		}
		// Creates the bag on the first write; writing an existing key overwrites its value.
		_cwt.GetOrCreateValue(this)[key] = value;
	}

	public void RemoveContextData(string key)
	{
		if (_disposed)
		{
			throw new ObjectDisposedException(typeof(ServiceOperationContext).FullName);
		}
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		if (string.IsNullOrWhiteSpace(key))
		{
			throw new ArgumentOutOfRangeException("key");
		}
		if (_cwt.TryGetValue(this, out var value))
		{
			value.TryRemove(key, out var _);
		}
	}

	public void Dispose()
	{
		// A second Dispose does nothing.
		if (!_disposed)
		{
			_cwt.Remove(this);
			_currentContext.Value = null;
			_disposed = true;
		}
	}
}
