/*
 * Holds the JSON reply of the version check; every field, mandatory included, arrives as a string
 * and is converted by VersionService.
 */
namespace Ixtetor.Services
{
    public class GetLatestVersionResponse
    {
        public string id { get; set; }
        public string version { get; set; }
        public string title{ get; set; }
        public string description { get; set; }
        public string url { get; set; }
        public string changelog { get; set; }
        public string mandatory { get; set; }
    }
}
