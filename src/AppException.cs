using System;

public sealed class AppException : Exception {

    readonly IUserSettings platform;

    public AppException(IUserSettings platform, Exception innerException) : base(cef_qXTY2RVPG6DJ3TNT3XRVY4XV2SQ4QHJ7CDSH6D32U8X6ZS5DATXBA_ejd._829845998_ejd, innerException) {
        this.platform = platform;
    }

    public AppException(IUserSettings platform) : base(cef_qXTY2RVPG6DJ3TNT3XRVY4XV2SQ4QHJ7CDSH6D32U8X6ZS5DATXBA_ejd._829845998_ejd) {
        this.platform = platform;
    }

    public AppException(IUserSettings platform, string message) : base(message) {
        this.platform = platform;
    }

    public IUserSettings GetPlatform() {
        return platform;
    }
}
