/*
 * Loads the member's family list at construction by handing LoadListAsync an API call with the
 * stored access token and keeping its result in MemberProfileFamilyList.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.ViewModels
{
    public class MyProfileFamilyViewModel : ListViewModel
    {
        List<MemberProfileFamily> _memberProfileFamilyList;
        public List<MemberProfileFamily> MemberProfileFamilyList
        {
            get { return _memberProfileFamilyList; }
            set { SetProperty(ref _memberProfileFamilyList, value); }
        }

        public MyProfileFamilyViewModel()
        {
            // Started without awaiting, so the constructor returns at once and the list stays null
            // until the call finishes.
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            MemberProfileFamilyList = await LoadListAsync(() => new APIServices().GetMyProfileFamilyAsync(Settings.AccessToken));
        }
    }
}
