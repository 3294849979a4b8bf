namespace RenbeRia.Silverlight.Play.Logon {
    /// <summary>
    ///   Klasa zasobu wymagająca zdefiniowania typu itp.
    /// </summary>
    // Ta klasa została automatycznie wygenerowana za pomocą narzędzia StronglyTypedResourceBuilder
    // klasa za pomocą narzędzia takiego jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć składową, edytuj plik ResX, a następnie ponownie uruchom narzędzie ResGen
    // z opcją /str lub ponownie utwórz projekt VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LoginResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LoginResource() {
        }
        
        /// <summary>
        ///   Powraca buforowane wystąpienie klasy ResourceManager używanej przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RenbeRia.Silverlight.Play.Logon.LoginResource", typeof(LoginResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Przesłania bieżącą właściwość CurrentUICulture bieżącego wątku dla wszystkich
        ///   przypadków przeszukiwania zasobów przy użyciu tej klasy zasobu wymagającego zdefiniowania typu.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Login jest pusty.
        /// </summary>
        internal static string login_empty {
            get {
                return ResourceManager.GetString("login_empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Login jest pierwszy.
        /// </summary>
        internal static string login_first_success {
            get {
                return ResourceManager.GetString("login_first_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Logowanie w toku....
        /// </summary>
        internal static string login_in_progress {
            get {
                return ResourceManager.GetString("login_in_progress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Login i hasło są puste.
        /// </summary>
        internal static string login_password_login_empty {
            get {
                return ResourceManager.GetString("login_password_login_empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kod logowania jest już aktywny.
        /// </summary>
        internal static string login_status_is_already_active {
            get {
                return ResourceManager.GetString("login_status_is_already_active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Status logowania.
        /// </summary>
        internal static string login_status_window {
            get {
                return ResourceManager.GetString("login_status_window", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wystąpił problem
        ///z danymi logowania.
        ///Nie znaleźliśmy takiego kodu logowania.
        ///Sprawdź login.
        /// </summary>
        internal static string login_status_window_code_error {
            get {
                return ResourceManager.GetString("login_status_window_code_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Znaleźliśmy Cię. Twoja przygoda właśnie się rozpoczyna..
        /// </summary>
        internal static string login_status_window_code_ok {
            get {
                return ResourceManager.GetString("login_status_window_code_ok", resourceCulture);
            }
        }
    }
}
