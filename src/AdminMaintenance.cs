/*
 * Exposes the maintenance record's Id and UpdatedAt through ICachableEntity so Entity.ConvertTo
 * can reuse cached instances.
 */
using System;

namespace Lorderix
{
	public class AdminMaintenance : AdminMaintenanceBase, ICachableEntity
	{
		int ICachableEntity.Id {
			get { return this.Id; }
		}
		DateTime ICachableEntity.UpdatedAt {
			get { return this.UpdatedAt; }
		}
	}
}
