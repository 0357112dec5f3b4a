/*
 * A social login token together with its provider.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldaTix.Shared.Contract.Models
{
    public class SocialAuthModel
    {
        public string Token { get; set; }
        public SocialProvider Provider { get; set; }
    }
}
