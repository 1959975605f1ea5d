/*
 * Exposes the chapter tag's Id and UpdatedAt through ICachableEntity so Entity.ConvertTo can reuse
 * cached instances.
 */
using System;

namespace Lorderix
{
	public class ChapterTag : ChapterTagBase, ICachableEntity
	{
		int ICachableEntity.Id {
			get { return this.Id; }
		}
		DateTime ICachableEntity.UpdatedAt {
			get { return this.UpdatedAt; }
		}
	}
}
