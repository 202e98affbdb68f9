// Stand-in for the Facebook SDK's IResult and IAppRequestResult (the SDK is not available here).
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
    }

    public interface IAppRequestResult : IResult
    {
    }
}
