namespace Fensabex.Infrastructure
{
    /// <summary>
    /// Fixed values of the app.
    /// </summary>
    public static class Define
    {
        /// <summary>
        /// Code of this exhibition on the backend and resource server; a segment of every server
        /// url.
        /// </summary>
        public const string ServerCode = "yezizhai";
    }
}
