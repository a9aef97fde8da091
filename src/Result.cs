/*
 * Carries a value or an error message. A null value counts as an error even without a message, as
 * with a Result<string> holding null.
 */
using System;

public class Result<T> {
    public T value;
    public string error;

    public Result(T value, string error = null) {
        this.value = value;
        this.error = error;
    }

    private Result(string error) {
        this.error = error;
    }

    public bool HasError {
        get {
            return !string.IsNullOrEmpty(error) || value == null;
        }
    }

    public static Result<T> RaiseError(string error) {
        return new Result<T>(error);
    }

    /// <summary>
    /// Returns true after passing the error on, so the caller can return early.
    /// </summary>
    public bool HandleError<T0>(Action<Result<T0>> callback) {
        if (HasError) {
            callback.CallCallback(Result<T0>.RaiseError(error));
            return true;
        } 
        return false;
    }

}
