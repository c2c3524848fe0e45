using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALRERIO.ViewModels
{
    /// <summary>Base of the list view models: isLoading while a list loads; a failed request gives an empty list.</summary>
    public class ListViewModel : BaseViewModel
    {
        bool _isLoading;
        public bool isLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        protected async Task<List<T>> LoadListAsync<T>(Func<Task<List<T>>> getList)
        {
            isLoading = true;
            try
            {
                return await getList() ?? new List<T>();
            }
            catch (Exception)
            {
                return new List<T>();
            }
            finally
            {
                isLoading = false;
            }
        }
    }
}
