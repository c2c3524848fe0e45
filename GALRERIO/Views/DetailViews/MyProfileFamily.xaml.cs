/*
 * Shows the member's family entries and sends both actions to one shared add/edit page: the add
 * button opens it with a blank MemberProfileFamily in "Add" mode, and tapping a row opens it with
 * that row's object in "Edit" mode.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALRERIO.Models;
using GALRERIO.ViewModels;


namespace GALRERIO.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfileFamily : ContentPage
    {
        public MyProfileFamily()
        {
            InitializeComponent();
            InitFunction();
        }
        private async void InitFunction()
        {
        }
        private void AddNewFamilyMemberOnClickAsync(object sender, EventArgs e)
        {
            var ObjModel = new MemberProfileFamily();
            Navigation.PushAsync(new MyProfileFamilyAddEdit(ObjModel, "Add"));
            return;
        }
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below runs this handler again with null, and that call must
            // stop here.
            if (e.SelectedItem == null)
            {
                return;
            }
            var ObjModel = new MemberProfileFamily();
            ObjModel = (MemberProfileFamily)e.SelectedItem;
            Navigation.PushAsync(new MyProfileFamilyAddEdit(ObjModel, "Edit"));
            ((ListView)sender).SelectedItem = null;
            return;
        }
    }
}
