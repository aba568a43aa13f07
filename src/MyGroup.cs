/*
 * Defines MyGroup with no members; the tests store instances in MyGroupCollection.
 */
namespace RegexTester
{
    public class MyGroup
    {
    }
}
