/*
 * Pairs one download-finished callback with the argument passed back to it. The delegate is fixed
 * at construction, while LoadArguments stays writable so a repeated request can swap the argument.
 */
using UnityEngine;

public class WWWReturnProcess
{
    private WWWReturnDelegate _onWWWReturn;
    private object _loadArguments;

    /// <summary>
    /// 建構式
    /// </summary>
    /// <param name="finishDelegate">檔案讀取完成執行的delegate</param>
    /// <param name="arguments">檔案讀取完成欲傳遞的參數</param>
    public WWWReturnProcess(WWWReturnDelegate finishDelegate, object arguments)
    {
        _onWWWReturn = finishDelegate;
        _loadArguments = arguments;
    }

    public WWWReturnDelegate OnWWWReturn
    {
        get { return _onWWWReturn; }
    }

    public object LoadArguments
    {
        get { return _loadArguments; }
        set { _loadArguments = value; }
    }
}
