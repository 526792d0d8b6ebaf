using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh stand-in world: no objects, clock at zero, empty saved data in memory.</summary>
public abstract class World : IDisposable
{
	protected World()
	{
		PlayerLoop.Reset();
		PlayerLoop.Echo = false;
		PlayerPrefs.FilePath = null;
		PlayerPrefs.DeleteAll();
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
	}
}
