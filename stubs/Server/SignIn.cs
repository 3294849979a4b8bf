// Stand-in for the remote TV service's sign-in: accounts from data/accounts.json, login hashes, the binding of
// an account to one device (equipment id), session extension and device removal. A plain stand-in: passwords
// are compared as written in the data file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace TvServiceStandIn
{
    public sealed partial class TvServer
    {
        private sealed class Session
        {
            public Account Account;
        }

        /// <summary>Tier ranks, as the client has them: a main package of weight w also gives every tier ranked below w.</summary>
        private static readonly Dictionary<string, int> TierRanks = new Dictionary<string, int>
        {
            { "TV_303", 1 },
            { "TV_304", 2 },
            { "TV_305", 3 }
        };

        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly Dictionary<string, string> boundEquipment = new Dictionary<string, string>();

        /// <summary>
        /// E1. Checks login and password, binds the account to the first device that signs in with it (until
        /// removeequipment), and issues a new login hash on each success.
        /// </summary>
        private LoginAnswer SignIn(string login, string password, string equipmentId)
        {
            if (login.Length == 0 || equipmentId.Length == 0)
            {
                return new LoginAnswer { error = "INPUT_PARAMS_ERROR" };
            }
            Account account = data.Accounts.FirstOrDefault(a => a.login == login);
            if (account == null || account.password != password)
            {
                return new LoginAnswer { error = "WRONG_LOGIN_OR_PASSWORD" };
            }
            if (!account.active)
            {
                return new LoginAnswer { error = "ACCOUNT_INACTIVE" };
            }
            if (account.packages.Count == 0)
            {
                return new LoginAnswer { error = "APPLICATION_ERROR_2" };
            }
            lock (sync)
            {
                string bound;
                if (boundEquipment.TryGetValue(account.login, out bound) && !string.Equals(bound, equipmentId, StringComparison.OrdinalIgnoreCase))
                {
                    return new LoginAnswer { error = "EQUIPMENTID_DOES_NOT_MATCH" };
                }
                boundEquipment[account.login] = equipmentId;
                string hash = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                sessions[hash] = new Session { Account = account };
                return new LoginAnswer
                {
                    error = null,
                    loginhash = hash,
                    apiversion = "1",
                    packages = account.packages.Select(p => AccountPackageAnswer(p)).ToList()
                };
            }
        }

        /// <summary>E11. Unbinds the account of this hash from the device, if that is the bound device, and ends its sessions.</summary>
        private ErrorAnswer RemoveEquipment(string equipmentId, string hash)
        {
            lock (sync)
            {
                Session session = FindSession(hash);
                if (session == null)
                {
                    return new ErrorAnswer { error = "USER_NOT_FOUND" };
                }
                string login = session.Account.login;
                string bound;
                if (!boundEquipment.TryGetValue(login, out bound) || !string.Equals(bound, equipmentId, StringComparison.OrdinalIgnoreCase))
                {
                    return new ErrorAnswer { error = "COULD_NOT_REMOVE_EQUIPMENT" };
                }
                boundEquipment.Remove(login);
                foreach (string other in sessions.Where(pair => pair.Value.Account == session.Account).Select(pair => pair.Key).ToList())
                {
                    sessions.Remove(other);
                }
                streamLocks.Remove(login);
                return new ErrorAnswer { error = null };
            }
        }

        /// <summary>E12. Sessions do not expire here; extending tells whether the hash is known.</summary>
        private ErrorAnswer ExtendSession(string hash)
        {
            lock (sync)
            {
                Session session = FindSession(hash);
                if (session == null)
                {
                    return new ErrorAnswer { error = "USER_NOT_FOUND" };
                }
                return new ErrorAnswer { error = null };
            }
        }

        /// <summary>The session of a hash, or null (also for an empty hash). Call under the lock.</summary>
        private Session FindSession(string hash)
        {
            Session session;
            return !string.IsNullOrEmpty(hash) && sessions.TryGetValue(hash, out session) ? session : null;
        }

        /// <summary>
        /// The codes an account may stream, by the client's own rule: the code of each package that is not a data
        /// package, and for each main package (neither data nor extra) every tier ranked below its weight.
        /// </summary>
        private static List<string> StreamCodes(Account account)
        {
            var codes = account.packages.Where(p => p.isData == 0).Select(p => p.code).ToList();
            foreach (AccountPackage p in account.packages.Where(p => p.isData == 0 && p.isextra == 0))
            {
                codes.AddRange(TierRanks.Where(tier => tier.Value < p.weight).Select(tier => tier.Key));
            }
            return codes.Distinct().ToList();
        }

        private PackageAnswer AccountPackageAnswer(AccountPackage owned)
        {
            PackageAnswer answer = CatalogAnswer(owned.code);
            answer.weight = owned.weight;
            answer.isextra = owned.isextra;
            answer.isData = owned.isData;
            answer.endDate = owned.endDate;
            answer.packageactive = 1;
            return answer;
        }

        private PackageAnswer CatalogAnswer(string code)
        {
            CatalogPackage known = data.Packages.FirstOrDefault(p => p.code == code) ?? new CatalogPackage { code = code, name = code, description = "", price = "0.00" };
            return new PackageAnswer
            {
                id = known.id,
                code = known.code,
                name = known.name,
                description = known.description,
                isextra = known.isextra,
                isData = known.isData,
                weight = known.weight,
                version = known.version,
                couponId = 0,
                packageactive = 0,
                price = known.price
            };
        }
    }
}
