/*
 * Loads an account's data from the server as a chain of asynchronous provider requests, where each
 * completion handler stores its result in AppCache and only then starts the next request.
 * LoadEntityFlatTree begins one chain (flat tree, top container, entity details). LoadAccountTree
 * begins another (account tree, profiles, units, canned notes, Smi profiles, point images, system
 * state, optional HB images). LoadOrgStatus jumps straight to the system-state step. A chain stops
 * by calling DataLoadingComplete, which publishes the agent's tree and point list to AppCache and
 * raises Completed. LoadAccountTree relies on AppCache.TopContainer, which the first chain sets.
 */
using System;
using System.Collections.Generic;
using EldeLio.Events;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Providers;

namespace EldeLio.AppUtils
{
    public class AppDataAgent
    {
        /// <summary>
        /// Carries status text for the UI, and FeedbackHandler relays provider messages here. The
        /// empty delegate initializer lets it be raised when nothing has subscribed.
        /// </summary>
        public event EventHandler<FeedbackEventArgs> Feedback = delegate { };

        /// <summary>
        /// Carries the outcome of a load chain to Completed handlers; Message is also echoed as a
        /// status line.
        /// </summary>
        public class DataLoadedEventArgs : EventArgs
        {
            public bool Success;
            public string Message;

            public DataLoadedEventArgs(bool success, string message)
            {
                Success = success;
                Message = message;
            }
        }
        /// <summary>
        /// Raised from DataLoadingComplete after AppCache has been updated, so handlers can read
        /// the newly cached data.
        /// </summary>
        public event EventHandler<DataLoadedEventArgs> Completed = delegate { };

        /// <summary>
        /// The same list instance is assigned to AppCache.AllSPoints on each completion, so both
        /// refer to one object.
        /// </summary>
        private readonly List<SPointListItem> m_allSPoints = new List<SPointListItem>(); 
        /// <summary>
        /// Set when the account tree arrives and read by LoadSpImagesData. DataLoadingComplete
        /// copies it to AppCache.LocationContainersTree even while it is still null, as after a
        /// flat-tree chain on a fresh agent.
        /// </summary>
        private HBContainerTree m_accountTree;

        private void ShowStatus(string text)
        {
            if (Feedback != null)
            {
                Feedback(this, new FeedbackEventArgs(FeedbackEventType.Inf, text));
            }
        }

        /// <summary>
        /// The cache is written before Completed fires, and the message is then shown as status
        /// too, so "HTTP error 500" reaches both the Completed handler and Feedback.
        /// </summary>
        private void DataLoadingComplete(bool success, string message)
        {
            AppCache.LocationContainersTree = m_accountTree;
            AppCache.AllSPoints = m_allSPoints;
            if (Completed != null)
            {
                Completed(this, new DataLoadedEventArgs(success, message));
            }

            ShowStatus(message);
        }

        /// <summary>
        /// Entry point of the first chain: fetches the flat entity tree rooted at topContainer,
        /// caches it, and selects that same id within it.
        /// </summary>
        public void LoadEntityFlatTree(long topContainer)
        {
            ShowStatus("Loading account tree");

            var prov = new EntityFlatTreeProvider();
            prov.Feedback += FeedbackHandler;
            prov.RequestComplete += (sender, e) =>
             {
                // Any other status stops the chain with its code in the message; for example, 404
                // gives "HTTP error 404".
                if (e.StatusCode == 200)
                {
                    var flatTree = e.Response;
                    if (flatTree != null)
                    {
                        AppCache.EntityFlatTree = flatTree;
                        // Selects the requested topContainer in the returned tree.
                        LoadEntityFromEntityFlatTree(topContainer);
                    }
                    else
                    {
                        DataLoadingComplete(false, "Failed to read account tree");
                    }
                }
                else
                {
                    DataLoadingComplete(false, "HTTP error " + e.StatusCode.ToString());
                }
            };

            var request = new EntityFlatTreeRequestData
            {
                EntityID = topContainer
            };
            prov.RunAsync(request);
        }

        /// <summary>
        /// Selects a node of the cached flat tree and, when a container is found for it, reloads
        /// that account. It can be called directly to switch accounts without fetching the tree
        /// again.
        /// </summary>
        public void LoadEntityFromEntityFlatTree(long id)
        {
            AppCache.EntityFlatTreeSelectedId = id;
            // The container found for the selected id becomes the top container; a null result
            // ends the chain as a failure.
            AppCache.TopContainer = AppCache.GetEntityFlatTreeSelectedContainer();
            if (AppCache.TopContainer != null)
            {
                ActivateAccount(AppCache.TopContainer.Pkey);
            }
            else
            {
                DataLoadingComplete(false, "Failed to find top container");
            }
        }

        /// <summary>
        /// Replaces the top container taken from the flat tree with a full read of the same key,
        /// then moves on to entity details.
        /// </summary>
        private void ActivateAccount(long topContainerId)
        {
            // Runs before the request starts, so the old location data is gone even if the read
            // then fails.
            AppCache.ClearLocationData();
            var prov = new ContainerReadProvider();
            prov.RequestComplete += (sender, e) =>
             {
                if (e.StatusCode == 200)
                {
                    var cont = e.Response;
                    if (cont != null)
                    {
                        AppCache.TopContainer = cont;
                        LoadEntityDetails(topContainerId);
                    }
                    else
                    {
                        DataLoadingComplete(false, "Failed to load top container");
                    }
                }
                else
                {
                    DataLoadingComplete(false, "HTTP error " + e.StatusCode.ToString());
                }
            };
            prov.RunAsync(topContainerId);
        }

        /// <summary>
        /// Last step of the first chain; only a 200 status with a non-null response completes it
        /// with success.
        /// </summary>
        private void LoadEntityDetails(long topContainerId)
        {
            var prov = new EntityDetailsProvider();
            prov.RequestComplete += (sender, e) =>
            {
                if (e.StatusCode == 200)
                {
                    var ent = e.Response;
                    if (ent != null)
                    {
                        AppCache.EntityDetails = ent;
                        DataLoadingComplete(true, "Entity details loaded");
                    }
                    else
                    {
                        DataLoadingComplete(false, "Failed to load entity details");
                    }
                }
                else
                {
                    DataLoadingComplete(false, "HTTP error " + e.StatusCode.ToString());
                }
            };
            prov.RunAsync(topContainerId);
        }

        /// <summary>
        /// Entry point of the second chain. It needs AppCache.TopContainer; without one, only a
        /// status message is shown and Completed is not raised.
        /// </summary>
        public void LoadAccountTree()
        {
            if (AppCache.TopContainer != null)
            {
                ShowStatus("Loading account data...");
                var prov = new AccountTreeProvider();
                prov.Feedback += FeedbackHandler;
                prov.RequestComplete += AccountTreeRequestCompleteHandler;
                prov.RunAsync(AppCache.TopContainer.Pkey);
            }
            else
            {
                ShowStatus("Error - missing top container");
            }
        }

        private void AccountTreeRequestCompleteHandler(object sender,
            ResponseDataEventArgs<HBContainerTree> e)
        {
            if (e.StatusCode == 200)
            {
                SetContainerTreeData(e.Response);
            }
            else DataLoadingComplete(false, "HTTP error " + e.StatusCode.ToString()); 
        }

        private void FeedbackHandler(object sender,
            FeedbackEventArgs e)
        {
            if (e.FType == FeedbackEventType.Err
                || e.FType == FeedbackEventType.Inf
                || e.FType == FeedbackEventType.Dbg)
            {
                ShowStatus(e.Message);
            }
        }

        /// <summary>
        /// Unless the user has changed temperature units, the account's Celsius flag overrides the
        /// setting. The tree is stored first because LoadSpImagesData later walks it.
        /// </summary>
        private void SetContainerTreeData(HBContainerTree data)
        {
            m_accountTree = data;
            if (!AppCache.Settings.TempUnitsChanged)
            {
                AppCache.Settings.UseCelsius = m_accountTree.HBContainer.AdministrativeProperties.IsCelsius;
            }
            LoadSPProfilesData();
        }

        /// <summary>
        /// This step and the next several query by AppCache.TopContainer.Pkey, route provider
        /// feedback through FeedbackHandler, and chain their handler to the following step.
        /// </summary>
        private void LoadSPProfilesData()
        {
            ShowStatus("Loading profiles...");
            var prov = new AccountSPointProfilesProvider();
            prov.Feedback += FeedbackHandler;
            prov.RequestComplete += AccountSPointProfilesRequestCompleteHandler;
            prov.RunAsync(AppCache.TopContainer.Pkey);
        }

        private void AccountSPointProfilesRequestCompleteHandler(object sender,
            ResponseDataEventArgs<List<SPointProfile>> e)
        {
            if (e.StatusCode == 200)
            {
                SetSPProfilesData(e.Response);
            }
            else DataLoadingComplete(false, "HTTP error " + e.StatusCode.ToString()); 
        }

        private void SetSPProfilesData(List<SPointProfile> profiles)
        {
            AppCache.SetSpProfiles(profiles);
            
            LoadUnitsList();
        }

        private void LoadUnitsList()
        {
            ShowStatus("Loading units...");
            var prov = new SubContainersReadProvider();
            prov.Feedback += FeedbackHandler;
            prov.RequestComplete += UnitsListRequestComplete;
            prov.RunAsync(AppCache.TopContainer.Pkey);
        }

        /// <summary>
        /// Checks only that the event args exist, not the status code. A null response keeps the
        /// previous AppCache.AllUnits, and the chain goes on to canned notes.
        /// </summary>
        private void UnitsListRequestComplete(object sender,
            ResponseDataEventArgs<List<HBContainer>> e)
        {
            
            if (e != null)
            {
                SetUnitsList(e.Response);
            }
            else SetUnitsList(null);
        }

        private void SetUnitsList(List<HBContainer> list)
        {
            
            if (list != null)
            {
                AppCache.AllUnits = list;
            }
            LoadCannedNotes();
        }

        private void LoadCannedNotes()
        {
            var request = new CannedNotesReadRequest();
            request.AccountPkey = AppCache.TopContainer.Pkey;
            var prov = new CannedNotesReadProvider();
            prov.Feedback += FeedbackHandler;
            prov.RequestComplete += CannedNotesRequestComplete;
            prov.RunAsync(request);
        }

        private void CannedNotesRequestComplete(object sender,
            ResponseDataEventArgs<CannedNotesReadResponse> e)
        {
            
            if (e != null)
            {
                SetCannedNotes(e.Response);
            }
            else SetCannedNotes(null);
        }

        /// <summary>
        /// A null response leaves AppCache.CannedNotes as it was; the chain continues to Smi
        /// profiles either way.
        /// </summary>
        private void SetCannedNotes(CannedNotesReadResponse resp)
        {
            
            if (resp != null)
            {
                AppCache.CannedNotes = resp.CannedNotes;
            }
            LoadSmiProfilesData();
        }

        private void LoadSmiProfilesData()
        {
            var request = new SmiProfilesRequestData();
            request.AccountContainerPkey = AppCache.TopContainer.Pkey;

            var prov = new SmiProfilesProvider();
            prov.Feedback += FeedbackHandler;
            prov.RequestComplete += SmiProfilesRequestComplete;
            prov.RunAsync(request);
        }

        private void SmiProfilesRequestComplete(object sender,
            ResponseDataEventArgs<List<SmiProfile>> e)
        {
            if (e.StatusCode == 200)
            {
                SetSmiProfilesData(e.Response);
            }
            else DataLoadingComplete(false, "HTTP error " + e.StatusCode.ToString()); 
        }

        private void SetSmiProfilesData(List<SmiProfile> smiProfiles)
        {
            AppCache.SetSmiProfiles(smiProfiles);

            LoadSpImagesData();
        }

        /// <summary>
        /// Collects the image keys used by the account tree, pairs them with cached versions
        /// through SPointImagesCache, and sends them as a key/value-pair request. It needs
        /// m_accountTree from the account-tree step.
        /// </summary>
        private void LoadSpImagesData()
        {
            var list = new List<int>();
            Utils.ContainerTreeUtils.BuildListOfSPointImages(m_accountTree, list);

            var request = new SPointImagesReadRequest();
            request.RequestType = ERequestType.ByKeyValuePairs;
            request.ImagePkeysandVersions = SPointImagesCache.GetCachedVersionsList(list);

            var prov = new SPointImagesReadProvider();
            prov.Feedback += FeedbackHandler;
            prov.RequestComplete += SpImagesRequestComplete;
            prov.RunAsync(request);
        }

        private void SpImagesRequestComplete(object sender,
            ResponseDataEventArgs<SPointImagesReadResponse> e)
        {
            if (e.StatusCode == 200)
            {
                SetSpImagesData(e.Response);
            }
            else DataLoadingComplete(false, "HTTP error " + e.StatusCode.ToString()); 
        }

        private void SetSpImagesData(SPointImagesReadResponse spImages)
        {
            SPointImagesCache.StoreImages(spImages.SPointImages);

            LoadSystemState();
        }

        /// <summary>
        /// Third entry point: loads the organisation status for topContainer and goes straight to
        /// the system-state step, skipping the account steps.
        /// </summary>
        public void LoadOrgStatus(long topContainer)
        {
            var prov = new OrgStatusProvider();
            prov.Feedback += FeedbackHandler;
            prov.RequestComplete += (sender, e) =>
            {
                if (e.StatusCode == 200 && e.Response != null)
                {
                    AppCache.OrgStatus = e.Response;
                    LoadSystemState();
                }
                else
                {
                    DataLoadingComplete(true, "Failed to load the state");
                }
            };
            prov.RunAsync(topContainer);
        }

        /// <summary>
        /// Common final step; AppCache.LoadHbImages runs on every response, before the status is
        /// checked.
        /// </summary>
        private void LoadSystemState()
        {
            var prov = new HBSystemStateProvider();
            prov.Feedback += FeedbackHandler;
            prov.RequestComplete += (sender, e) =>
            {
                AppCache.LoadHbImages();
                if (e.StatusCode == 200)
                {
                    AppCache.HBSystemState = e.Response;

                    //load hb-images after system state if needed:
                    var needImages = AppCache.HBSystemState.HBImagesLastChangeDate != AppCache.Settings.HbImagesDate;
                    if (needImages)
                    {
                        LoadImages();
                    }
                    else
                    {
                        DataLoadingComplete(true, "Data loaded");
                    }
                }
                else DataLoadingComplete(false, "HTTP error " + e.StatusCode.ToString()); 
            };

            ShowStatus("Checking System State...");
            prov.RunAsync();
        }

        /// <summary>
        /// Asks for all image types in both the 32 and 64 sizes.
        /// </summary>
        private void LoadImages()
        {
            var request = new HBImageReadRequest();
            request.ImgTypes = HBImage.GetAllImageTypes();
            request.sz32 = true;
            request.sz64 = true;

            var prov = new HBImageReadProvider();
            prov.Feedback += FeedbackHandler;
            prov.RequestComplete += HBImageReadRequestCompleteHandler;

            ShowStatus("Reading images...");
            prov.RunAsync(request);
        }

        private void HBImageReadRequestCompleteHandler(object sender, ResponseDataEventArgs<List<HBImage>> e)
        {
            if (e.StatusCode == 200)
            {
                SetImages(e.Response);

                DataLoadingComplete(true, "Data loaded");
            }
            else DataLoadingComplete(false, "HTTP error " + e.StatusCode.ToString()); 
        }

        /// <summary>
        /// Saves the images with the system state's change date, the same value that
        /// LoadSystemState compares with Settings.HbImagesDate.
        /// </summary>
        private void SetImages(List<HBImage> images)
        {
            ShowStatus("# of images: " + images.Count.ToString());

            AppCache.SaveHbImages(images, AppCache.HBSystemState.HBImagesLastChangeDate);
        }
    }
}
