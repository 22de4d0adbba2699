/*
 * Keeps a local Realm copy of a store's profile and refreshes it from the store API when the
 * server holds a newer one. The cached object's version goes out as versionId, with 0 when nothing
 * is cached. If the reply's update flag is true, the cached object is replaced with the server's
 * fields and the stored copy is returned. Otherwise the cached object is returned unchanged. Both
 * network calls block on Result, so the calling thread waits for the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Models;
using System.Net.Http;
using ModernHttpClient;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using Realms;
using RealmObject = Realms.RealmObject;

namespace ValbeVan.Controllers
{
    public class HomepageController
    {
        public static StoreDetails GetStoreDetails(string storeId)
        {
            try
            {
                // A first run with no cached profile sends versionId=0.
                var version = 0;

                var realm = Realm.GetInstance();

                var storedDetails = realm.All<StoreDetails>().FirstOrDefault(d=>d.store_id==storeId);
                if(storedDetails!=null)
                {
                    version = storedDetails.version;
                }

                var client = new HttpClient(new NativeMessageHandler());

                // The configured storeapiurl setting takes precedence; the fixed base URL is used
                // only when that setting is absent.
                var baseAddress = PCLAppConfig.ConfigurationManager.AppSettings["storeapiurl"] ?? "https://api.shop.example/api/";
            
                client.BaseAddress = new Uri(baseAddress);

                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                var path = string.Format("ALVEZOAppAPI/GetStoreDetails?storeid={0}&versionId={1}",storeId,version);

                // The request uses this absolute string, so the base address has to end in "/".
                // For example, the default base URL plus the path gives
                // ".../api/ALVEZOAppAPI/GetStoreDetails?storeid=...&versionId=0".
                var url = baseAddress+path;
                HttpResponseMessage response = client.GetAsync(url).Result;

                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    var data = JsonConvert.DeserializeObject<StoreDetailsDTO>(result);
                    if (data.update)
                    {
                        // The old object is deleted in its own write transaction, before and apart
                        // from the add. If the add then throws, the cached copy is already gone
                        // and the catch returns null.
                        if(storedDetails!=null)
                        {
                            realm.Write(() =>
                            {
                                realm.Remove(storedDetails);
                            });
                        }
                        realm.Write(() =>
                        {
                       realm.Add(new StoreDetails
                       {
                           store_id = data.valbeVan.store_id,
                           homepage_title=data.valbeVan.homepage_title,
                           logo_url = data.valbeVan.logo_url,
                           store_url=data.valbeVan.store_url,
                           facebook_url=data.valbeVan.facebook_url,
                           twitter_url=data.valbeVan.twitter_url,
                           instagram_url=data.valbeVan.instagram_url,
                           version = data.valbeVan.version,
                           live_date =data.valbeVan.live_date,
                           chg_date = data.valbeVan.chg_date,
                           inp_date = data.valbeVan.inp_date

                       });
                        }); 
                        // The method re-queries by the requested storeId rather than the server's
                        // store_id. It returns the object Realm now manages, not the one built
                        // above.
                        return realm.All<StoreDetails>()
                            .FirstOrDefault(d => d.store_id == storeId);
                        
                    }
                    // When update is false, the cached object is returned as is. That is null when
                    // nothing was cached.
                    return storedDetails;
                        }

                else
                {
                    // A non-success status returns null, as an exception does.
                    return null;
                }
            }
            catch (Exception e)
            {

                // Any failure, including a missing valbeVan when update is true, yields null,
                // as a non-success status does.
                return null;
            }
        }
    }
}
