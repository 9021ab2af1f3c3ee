/*
 * Base type whose Persist call keeps the manager it was given.
 */
using System;

namespace Bradeto
{
	public class PersistentObject
	{
		private Guid _Identity;
		private IPersistenceManager _Manager;

		public void Initialize()
		{
		}

		public void Persist(IPersistenceManager aManager)
		{
			// A later call replaces any manager stored before.
			_Manager = aManager;
		}
	}
}
