/*
 * A serializable holder for signing choices: an automatic-signing flag, a provisioning profile and
 * a profile specifier.
 */
using System;

namespace Daltara.Stickers
{
    [Serializable]
    public class SigningSettings
    {
        public bool AutomaticSigning;

        public string ProvisioningProfile;

        public string ProvisioningProfileSpecifier;
    }
}
