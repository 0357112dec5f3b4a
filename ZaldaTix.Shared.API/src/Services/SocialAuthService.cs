/*
 * Checks a social sign-in access token by sending two GET requests to the provider's base URL from
 * configuration: one reads the user's profile and one identifies the app or audience the token was
 * issued for. A SocialUser is built only when the profile request succeeds and that app id
 * (Facebook) or audience (Google, which also needs a verified email) equals the configured AppId;
 * otherwise null is returned. The configuration is read once in the constructor and shared by both
 * methods. The two small classes at the end are the shapes Google's JSON responses are
 * deserialized into.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace ZaldaTix.Shared.API.Services
{
    public class SocialAuthService: ISocialAuthService
    {
        private SocialAuthConfig _socialAuthConfig;
    
        public SocialAuthService(IOptions<SocialAuthConfig> socialAuthConfig)
        {
            _socialAuthConfig = socialAuthConfig.Value;
        }

        public async Task<SocialUser> VerifyFacebookTokenAsync(string token)
        {
            SocialUser user = null;

            var httpClient = new HttpClient();
            // Placeholder {0} is the token and {1} the base URL, so the URL comes first even
            // though it is the second argument; token "abc" gives
            // "{base}/me?access_token=abc&fields=id,email,name,first_name,last_name".
            string userInfoEndpoint = string.Format("{1}/me?access_token={0}&fields=id,email,name,first_name,last_name", token, _socialAuthConfig.Facebook.Url);
            string verifyAppEndpoint = string.Format("{1}/app?access_token={0}", token, _socialAuthConfig.Facebook.Url);

            var resultUserInfo = await httpClient.GetAsync(userInfoEndpoint);
            if (resultUserInfo.IsSuccessStatusCode)
            {
                var userInfo = await resultUserInfo.Content.ReadAsStringAsync();
                dynamic userObj = (JObject)JsonConvert.DeserializeObject(userInfo);

                // The app lookup runs only after the profile request succeeded, so a failed
                // profile call returns null without a second request.
                var resultVerifyApp = await httpClient.GetAsync(verifyAppEndpoint);
                var result = await resultVerifyApp.Content.ReadAsStringAsync();
                dynamic appObj = (JObject)JsonConvert.DeserializeObject(result);

                // Only a token issued for the configured Facebook app yields a user; any other app
                // id leaves user null.
                if(appObj["id"] == _socialAuthConfig.Facebook.AppId)
                {
                    user = new SocialUser();
                    user.SocialUserId = userObj["id"];
                    user.Email = (string)userObj["email"];
                    user.Name = (string)userObj["name"];
                    user.FirstName = (string)userObj["first_name"];
                    user.LastName = (string)userObj["last_name"];
                }
                // Null here means the profile was readable but the token belongs to another app.
                return user;
            }
            return user;

        }

        public async Task<SocialUser> VerifyGoogleTokenAsync(string token)
        {
            SocialUser user = null;

            var httpClient = new HttpClient();
            string userInfoEndpoint = string.Format("{1}/oauth2/v1/userinfo?alt=json&access_token={0}", token, _socialAuthConfig.Google.Url);
            string verifyAppEndpoint = string.Format("{1}/oauth2/v1/tokeninfo?access_token={0}", token, _socialAuthConfig.Google.Url);

            var resultUserInfo = await httpClient.GetAsync(userInfoEndpoint);
            if (resultUserInfo.IsSuccessStatusCode)
            {
                var userInfo = await resultUserInfo.Content.ReadAsStringAsync();
                GoogleUserInfo userObj = JsonConvert.DeserializeObject<GoogleUserInfo>(userInfo);

                var resultVerifyApp = await httpClient.GetAsync(verifyAppEndpoint);

                var result = await resultVerifyApp.Content.ReadAsStringAsync();
                GoogleTokenInfo appObj = JsonConvert.DeserializeObject<GoogleTokenInfo>(result);

                // Both checks must pass: Google must report the email as verified, and the token's
                // audience must be the configured client id.
                if (userObj.Verified_email && _socialAuthConfig.Google.AppId == appObj.Audience)
                {
                    user = new SocialUser();
                    user.SocialUserId = userObj.Id;
                    user.Email = userObj.Email;
                    user.Name = userObj.Name;
                    user.FirstName = userObj.Given_name;
                    user.LastName = userObj.Family_name;
                }
                return user;
            }
            return user;
        }


    }

    /// <summary>
    /// Only Audience is read from this shape; Json.NET maps names like "verified_email" onto these
    /// properties case-insensitively.
    /// </summary>
    class GoogleTokenInfo
    {
        public string Issued_to { get; set; }
        public string Audience { get; set; }
        public string User_id { get; set; }
        public string Scope { get; set; }
        public string Expires_in { get; set; }
        public string Email { get; set; }
        public bool Verified_email { get; set; }
        public string Access_type { get; set; }

    }

    /// <summary>
    /// Picture and Locale are deserialized but not copied into the SocialUser.
    /// </summary>
    class GoogleUserInfo
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public bool Verified_email { get; set; }
        public string Name { get; set; }
        public string Given_name { get; set; }
        public string Family_name { get; set; }
        public string Picture { get; set; }
        public string Locale { get; set; }

    }
}
