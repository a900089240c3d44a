/*
 * Turns an integer bonus score into a list of bonus result entries.
 */
using System.Collections.Generic;

namespace MelriRia
{	
	public interface IResultGeneretorComponent
	{
		List<BonusResultEntry> generate(int bonusScore);
	}
}
