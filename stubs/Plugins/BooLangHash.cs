// Stand-in for Boo.Lang.Hash from the Boo runtime, written from this game's calls (JoinMenu's ping table): a Hashtable.
namespace Boo.Lang
{
	public class Hash : System.Collections.Hashtable { }
}
