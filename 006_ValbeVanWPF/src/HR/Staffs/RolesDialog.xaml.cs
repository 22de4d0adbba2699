/*
 * Builds a grouped grid of role checkboxes and returns the checked ones as UserRole records, for
 * either a user or a user group. SetView asks RoleManager for role groups and adds one WrapPanel
 * per group holding a bold label and a checkbox for each non-Store role, ticked if the given user
 * already has it. The Models getter walks those panels back and turns every checked box into a
 * UserRole carrying _userId. Submit only closes the dialog with a true result; the caller reads
 * Models afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.RoleManagement;
using ValbeVan.Entities;

namespace ValbeVan.WPF.HR.Staffs
{
    /// <summary>
    /// Interaction logic for RolesDialog.xaml
    /// </summary>
    public partial class RolesDialog: ModernDialog
    {
        /// <summary>
        /// Holds a user id or, from the group constructor, the group's Id; Models stamps it into
        /// every UserRole as UserId.
        /// </summary>
        private readonly int _userId;

        public RolesDialog(User user)
        {
            InitializeComponent();

            Title = ("Assign roles for " + user.Username).ToUpper();
            _userId = user.UserId;

            SetView(user);

            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public RolesDialog(UserGroup group)
        {
            InitializeComponent();

            Title = ("Update roles for " + group.Description + " group").ToUpper();
            _userId = group.Id;

            // Wraps the group's RoleString in a throwaway User so SetView can reuse User.HasRole
            // to tick the group's current roles.
            SetView(new User { UserId = 0, Username = group.Description, RoleString = group.RoleString });

            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void SetView(User user)
        {
            var manager = new RoleManager();
            var groups = manager.GetGroups();

            foreach (var g in groups)
            {
                var pn = new WrapPanel { Margin = new Thickness(0, 0, 0, 10) };
                pn.Children.Add(new Label
                {
                    Content = g.Description + " roles",
                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(0, 0, 0, 7),
                    Width = 500
                });

                var roles = manager.GetRoles(g.Id);
                // Store-type roles never get a checkbox, so Models can never return them.
                foreach (var r in roles.Where(x => x.Type != RoleType.Store).OrderBy(x => x.Description))
                {
                    pn.Children.Add(new CheckBox
                    {
                        Name = string.Format("chk{0}", (int)r.Id),
                        Uid = ((int)r.Id).ToString(),
                        Content = r.Description,
                        IsChecked = user.HasRole(r.Id),
                        Margin = new Thickness(0, 0, 0, 4),
                        Width = 250
                    });
                }

                pnRoles.Children.Add(pn);
            }
        }

        public List<UserRole> Models
        {
            get
            {
                var ctrl = new CheckBox();
                var roles = new List<UserRole>();

                // Casting each child to WrapPanel relies on SetView adding only WrapPanels to
                // pnRoles.
                foreach (WrapPanel pn in pnRoles.Children)
                {
                    foreach (Control ctr in pn.Children)
                    {
                        // The exact type match skips each group's Label, which is also a Control.
                        if (ctr.GetType() == ctrl.GetType())
                        {
                            var chk = (CheckBox) ctr;
                            // get all checked roles
                            if (chk.IsChecked != null && chk.IsChecked.Value)
                                roles.Add(
                                    new UserRole
                                    {
                                        RoleId = Convert.ToInt32(chk.Uid),
                                        UserId = _userId
                                    });
                        }
                    }
                }

                return roles;
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void chk_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var ctrl = new CheckBox();
                foreach (WrapPanel pn in pnRoles.Children)
                {
                    foreach (Control ctr in pn.Children)
                    {
                        // Copies chk's state onto every role checkbox in every group, including
                        // null when chk is indeterminate.
                        if (ctr.GetType() == ctrl.GetType())
                        {
                            // check or uncheck all
                            ((CheckBox)ctr).IsChecked = chk.IsChecked;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
