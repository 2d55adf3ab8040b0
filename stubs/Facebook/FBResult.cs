// Stand-in for the Facebook SDK for Unity: FBResult, what a Facebook call answers (Text, the JSON
// body, and Error, null for an answer that is no cancellation or failure).
using System.Text.Json.Nodes;

public class FBResult
{
    readonly string text;
    readonly string error;

    FBResult(string text, string error)
    {
        this.text = text;
        this.error = error;
    }

    public string Text
    {
        get { return text; }
    }

    public string Error
    {
        get { return error; }
    }

    internal static FBResult Answered(JsonObject body)
    {
        return new FBResult(body.ToJsonString(), null);
    }

    internal static FBResult Cancelled(string reason)
    {
        var body = new JsonObject { ["cancelled"] = true, ["error"] = reason };
        return new FBResult(body.ToJsonString(), reason);
    }

    internal static FBResult Failed(string reason)
    {
        var body = new JsonObject { ["error"] = new JsonObject { ["message"] = reason } };
        return new FBResult(body.ToJsonString(), reason);
    }

    internal static FBResult PaymentFailed(string product, string reason)
    {
        var body = new JsonObject { ["error_code"] = 1, ["error_message"] = reason, ["product"] = product };
        return new FBResult(body.ToJsonString(), reason);
    }
}
