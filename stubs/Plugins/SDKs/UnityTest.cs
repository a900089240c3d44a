// Stand-in for the Unity Test Tools' TestResultState: ITestResult.cs names the type and none of its values.
namespace UnityTest
{
	public enum TestResultState
	{
	}
}
