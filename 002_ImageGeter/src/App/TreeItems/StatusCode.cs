namespace App.TreeItems
{
    public enum StatusCode
    {
        CodeOk = 0,
        CodeWarning,
        CodeError, CodeTimeout, CodeCancelled, CodeDenied, CodeMissing, CodeInvalid,
    }
}
