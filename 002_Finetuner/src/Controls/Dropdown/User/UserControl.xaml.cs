/*
 * A Xamarin.Forms view showing a user's picture and name; assigning User, directly or through a
 * binding, runs a callback that copies the UserModel into the view's XAML elements.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Dropdown.User {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserControl : ContentView {

        public UserControl() {
            // Creates the image and name elements from XAML, which the change callback writes to.
            InitializeComponent();
        }

        public static readonly BindableProperty UserProperty = BindableProperty.Create("User", typeof(UserModel), typeof(UserControl), null, BindingMode.OneWay, propertyChanged: OnUserPropertyChanged);
        private static void OnUserPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            UserControl control = (UserControl)bindable;
            UserModel userModel = newValue as UserModel;
            // A null value, or one that is not a UserModel, clears both elements.
            if(userModel == null) {
                control.image.Source = "";
                control.name.Text = "";
            } else {
                control.image.Source = userModel.Image;
                control.name.Text = userModel.Name;
            }
        }

        public UserModel User {
            get { return (UserModel)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }
    }

    public class UserModel {
        /// <summary>
        /// The values are set once here and cannot change later.
        /// </summary>
        public UserModel(long id, string image, string name) {
            Id = id;
            Image = image;
            Name = name;
        }

        public long Id { get; }
        public string Image { get; }
        public string Name { get; }
    }
}
