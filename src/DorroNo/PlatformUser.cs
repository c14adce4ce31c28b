/*
 * Holds the id, email, picture URL and name a login platform reports.
 */
namespace DorroNo
{
    public class PlatformUser
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string PictureUrl { get; set; }
        public string UserName { get; set; }
    }
}
