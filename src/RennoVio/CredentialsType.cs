/*
 * Credential kinds numbered in declaration order, with NotApplicable as zero and so the default
 * value.
 */
using UnityEngine;

namespace RennoVio
{
    public enum CredentialsType
    {
        NotApplicable = 0,
        Facebook ,
        UplayPC ,
        VallaraMobile ,
        RennoVio ,
        XblXtoken ,
        PsnAccessToken ,
        PsnAuthorizationCode ,
        RememberMe ,
        GameCenter ,
        GoogleGames ,
        
        ENUM_END,
        /// <summary>
        /// ENUM_COUNT equals ENUM_END, 11, the count of real kinds.
        /// </summary>
        ENUM_COUNT = ENUM_END
    }

} // namespace RennoVio
