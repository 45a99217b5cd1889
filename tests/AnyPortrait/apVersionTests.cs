/*
 * Checks apVersion's gate on modifier types. Each of the six reported types must accept its own
 * key and yield the one id the predicate leaves free. A key that is off by one must be refused and
 * yield -1.
 */
using System.Collections.Generic;
using AnyPortrait;
using Xunit;

public class apVersionTests
{
	[Fact]
	public void AddableModifiers_GetKeysThatMakeFreshIDs()
	{
		apVersion version = apVersion.I;
		Assert.Equal("1.1.6", version.APP_VERSION_SHORT);
		Assert.Equal("v1.1.6 [20190419]", version.APP_VERSION_NUMBER_ONLY);

		int[] types = null;
		int[] keys = null;
		string[] names = null;
		version.RequestAddableModifierTypes((t, k, n) => { types = t; keys = k; names = n; });

		Assert.Equal(6, types.Length);
		Assert.Equal("Physic", names[5]);
		HashSet<int> used = new HashSet<int>();
		for (int i = 0; i < types.Length; i++)
		{
			Assert.True(version.IsAddableModifier(types[i], keys[i]));
			// Every id but the last fallback one is taken, so only the linear scan can answer.
			int id = version.GetNextModifierID(types[i], keys[i], candidate => candidate != 10 + i);
			Assert.Equal(10 + i, id);
			used.Add(id);
		}
		Assert.Equal(6, used.Count);
		Assert.True(version.IsMakeIDValid(apIDManager.TARGET.AnimClip, 5));
	}

	[Fact]
	public void WrongKey_IsRefusedAndMakesNoID()
	{
		apVersion version = apVersion.I;
		int key = 0;
		version.RequestAddableModifierTypes((t, k, n) => key = k[4]);

		int wrongKey = key + 1;
		Assert.False(version.IsAddableModifier((int)apModifier.MODIFIER_TYPE.Rigging, wrongKey));
		// The predicate marks every id as free, so the -1 can only come from the refused key.
		Assert.Equal(-1, version.GetNextModifierID((int)apModifier.MODIFIER_TYPE.Rigging, wrongKey, id => false));
	}
}
