namespace RenbeRia.Silverlight.Play.Common {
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
    internal class CommonResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommonResource() {
        }
        
        /// <summary>
        ///   Powraca buforowane wystąpienie klasy ResourceManager używanej przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RenbeRia.Silverlight.Play.Common.CommonResource", typeof(CommonResource).Assembly);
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
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Aktywacja pakietu jest już w toku..
        /// </summary>
        internal static string ACTIVATION_ALLREADY_IN_PROGRESS {
            get {
                return ResourceManager.GetString("ACTIVATION_ALLREADY_IN_PROGRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Masz już aktywny pakiet promocyjny..
        /// </summary>
        internal static string ACTIVE_PROMO_PACKAGE_EXISTS {
            get {
                return ResourceManager.GetString("ACTIVE_PROMO_PACKAGE_EXISTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nie udało się sprawdzić dostępności transmisji..
        /// </summary>
        internal static string BLACKOUT_ERROR {
            get {
                return ResourceManager.GetString("BLACKOUT_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Transmisja kanału {0} jest w tej chwili niedostępna ze względów licencyjnych..
        /// </summary>
        internal static string BLACKOUT_LICENSE_STOP {
            get {
                return ResourceManager.GetString("BLACKOUT_LICENSE_STOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nie udało się wysłać SMS-a z kodem aktywacyjnym. Spróbuj ponownie później..
        /// </summary>
        internal static string ERROR_SENDING_SMS_STEP1_ACTTIVATION {
            get {
                return ResourceManager.GetString("ERROR_SENDING_SMS_STEP1_ACTTIVATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nie udało się potwierdzić aktywacji pakietu. Spróbuj ponownie później..
        /// </summary>
        internal static string ERROR_SENDING_SMS_STEP2_ACTTIVATION {
            get {
                return ResourceManager.GetString("ERROR_SENDING_SMS_STEP2_ACTTIVATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Podane dane są nieprawidłowe..
        /// </summary>
        internal static string INPUT_PARAMS_ERROR {
            get {
                return ResourceManager.GetString("INPUT_PARAMS_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Konto jest nieaktywne..
        /// </summary>
        internal static string LOGIN_ACCOUNT_INACTIVE {
            get {
                return ResourceManager.GetString("LOGIN_ACCOUNT_INACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Żaden z zapisanych kodów logowania nie jest już aktywny..
        /// </summary>
        internal static string LOGIN_ALL_SAVED_CODES_NOT_ACTIVE {
            get {
                return ResourceManager.GetString("LOGIN_ALL_SAVED_CODES_NOT_ACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wystąpił błąd aplikacji. Proszę o kontakt z infolinią..
        /// </summary>
        internal static string LOGIN_APPLICATION_ERROR_2 {
            get {
                return ResourceManager.GetString("LOGIN_APPLICATION_ERROR_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kod logowania jest przypisany do innego urządzenia. Wyrejestruj tamto urządzenie w ustawieniach..
        /// </summary>
        internal static string LOGIN_EQUIPMENTID_DOES_NOT_MATCH {
            get {
                return ResourceManager.GetString("LOGIN_EQUIPMENTID_DOES_NOT_MATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wystąpił problem podczas logowania. Spróbuj ponownie później..
        /// </summary>
        internal static string LOGIN_ERROR {
            get {
                return ResourceManager.GetString("LOGIN_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nieprawidłowy login lub hasło..
        /// </summary>
        internal static string LOGIN_WRONG_LOGIN_OR_PASSWORD {
            get {
                return ResourceManager.GetString("LOGIN_WRONG_LOGIN_OR_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Operacja nie powiodła się. Spróbuj ponownie później..
        /// </summary>
        internal static string OPERATION_ERROR {
            get {
                return ResourceManager.GetString("OPERATION_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nie znaleziono wybranego pakietu..
        /// </summary>
        internal static string PACKAGE_NOT_FOUND {
            get {
                return ResourceManager.GetString("PACKAGE_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wystąpił błąd operatora {0}. Proszę o kontakt z infolinią..
        /// </summary>
        internal static string PLEASE_CONTACT_SUPPORT {
            get {
                return ResourceManager.GetString("PLEASE_CONTACT_SUPPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ten pakiet jest już aktywny..
        /// </summary>
        internal static string SERVICE_ALLREADY_ACTIVE {
            get {
                return ResourceManager.GetString("SERVICE_ALLREADY_ACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Podany kod z SMS-a jest nieprawidłowy..
        /// </summary>
        internal static string TOKEN_NOT_FOUND {
            get {
                return ResourceManager.GetString("TOKEN_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Zbyt częste prośby o kod SMS. Spróbuj ponownie za kilka minut..
        /// </summary>
        internal static string TOO_FREQUENT_TOKEN_REQUEST {
            get {
                return ResourceManager.GetString("TOO_FREQUENT_TOKEN_REQUEST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wystąpił nieznany błąd. Spróbuj ponownie później..
        /// </summary>
        internal static string UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("UNKNOWN_ERROR", resourceCulture);
            }
        }
    }
}
