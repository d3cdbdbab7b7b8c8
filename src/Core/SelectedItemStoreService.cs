/*
 * Stores, reads and deletes named lists of integer item ids for a company file, with one saved row
 * per id under a shared name. Each public method opens its own unit of work from the company file
 * and reaches the repository through the factory. Writes are submitted before the unit of work is
 * disposed. Authorization runs before any data access, but an empty insert list returns false
 * without calling it.
 */
namespace VALNEVIK.Huxley.Services.Core
{
    using System.Collections.Generic;
    using System.Linq;

    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.DataAccessLayer.Data;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.Entities;
    using API = VALNEVIK.Huxley.API;
    using ISelectedItemStoreService = VALNEVIK.Huxley.API.Services.Core.ISelectedItemStoreService;

    [RegisterProfiledType(typeof(ISelectedItemStoreService), ProductCode.Firestarter, ComplianceRegion.AUSTRALIA)]
    [EndpointContract(typeof(ISelectedItemStoreService))]
    public class SelectedItemStoreService : Service, ISelectedItemStoreService
    {
        public SelectedItemStoreService(API.Core.ICompanyFile companyFile) : base(companyFile)
        {
        }

        #region Repository

        /// <summary>
        /// The repository is fetched from the factory on every use rather than cached. The cast
        /// assumes the repository registered for ISAPISavedSelectedItem implements
        /// ISelectedItemStoreRepository.
        /// </summary>
        private ISelectedItemStoreRepository SelectedItemStoreRepository
        {
            get
            {
                return (ISelectedItemStoreRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPISavedSelectedItem>();
            }
        }
        #endregion
        public bool InsertSelectedItemId(string name, IList<int> idList)
        {
            // Each id becomes its own row with the same name, so ids {3, 7} under one name give
            // two rows, and a repeated id gives repeated rows. ToList runs the projection once, so
            // Any and Insert see the same items.
            var itemList = idList.Select(id => (ISAPISavedSelectedItem)new SavedSelectedItem { Name = name, SelectedItemId = id }).ToList();

            if (itemList.Any())
            {
                this.Authorize();
                this.Insert(itemList);
                return true;
            }

            return false;
        }

        public bool DeleteSelectedItemIdByKey(string name)
        {
            this.Authorize();
            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                // Every row under the name is loaded so that all of them are deleted and submitted
                // in the same unit of work. When no row matches, nothing is submitted and false is
                // returned.
                var selectedItem = SelectedItemStoreRepository.GetSelectedItems(uow, name).ToList();
                
                if (selectedItem.Any())
                {
                    SelectedItemStoreRepository.DeleteSelectedItem(uow, selectedItem);
                    uow.SubmitChanges();
                    return true;
                }
                return false;
            }
        }

        public IList<int> GetSelectedItemIdByKey(string name)
        {
            this.Authorize();
            var returnList = new List<int>();
            var selectedItems =  this.GetSelectedItemId(name);

            if (selectedItems.Any())
            {   
                // Each stored entity is read through the API ISavedSelectedItem interface to take
                // its id. An unknown name yields an empty list, never null.
                returnList.AddRange(selectedItems.Select(sapiSavedSelectedItem => ((API.Entities.ISavedSelectedItem)sapiSavedSelectedItem).SelectedItemId));
            }

            return returnList;
        }
        private void Insert(IList<ISAPISavedSelectedItem> itemList)
        {
            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                SelectedItemStoreRepository.Insert(uow, itemList);
                uow.SubmitChanges();
            }
        }

        private IList<ISAPISavedSelectedItem> GetSelectedItemId(string name)
        {
            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                var selectedItem = SelectedItemStoreRepository.GetSelectedItems(uow, name);
                // ToList materialises the rows before the unit of work is disposed at the end of
                // the using block.
                return selectedItem.ToList();
            }           
        }
    }
}
