/*
 * Exception that carries the IUserSettings instance involved in a failure, which GetPlatform
 * returns; its message is ExceptionMessages.PlatformFailed unless the third constructor supplies
 * one.
 */
using System;

public sealed class AppException : Exception {

    readonly IUserSettings platform;

    public AppException(IUserSettings platform, Exception innerException) : base(ExceptionMessages.PlatformFailed, innerException) {
        this.platform = platform;
    }

    public AppException(IUserSettings platform) : base(ExceptionMessages.PlatformFailed) {
        this.platform = platform;
    }

    public AppException(IUserSettings platform, string message) : base(message) {
        this.platform = platform;
    }

    public IUserSettings GetPlatform() {
        return platform;
    }
}
