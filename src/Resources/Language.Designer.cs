namespace Resto.Front.Api.SelmeLix.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Language() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resto.Front.Api.SelmeLix.Resources.Language", typeof(Language).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        ///   Ищет локализованную строка, похожую на Подтвердить.
        /// </summary>
        internal static string BtnLabel {
            get {
                return ResourceManager.GetString("BtnLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Закрыть.
        /// </summary>
        internal static string GuestInfoClose {
            get {
                return ResourceManager.GetString("GuestInfoClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Удалить.
        /// </summary>
        internal static string GuestInfoRemove {
            get {
                return ResourceManager.GetString("GuestInfoRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Имя гостя: {0}
        ///Доступно {1:0.##} баксов..
        /// </summary>
        internal static string GuestInfoText {
            get {
                return ResourceManager.GetString("GuestInfoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Информация о госте.
        /// </summary>
        internal static string GuestInfoTitle {
            get {
                return ResourceManager.GetString("GuestInfoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Гость не найден.
        /// </summary>
        internal static string GuestNotFound {
            get {
                return ResourceManager.GetString("GuestNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Нет связи с системой лояльности.
        ///Сумма будет зачислена после восстановления связи..
        /// </summary>
        internal static string NetworkFailed {
            get {
                return ResourceManager.GetString("NetworkFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Не удалось оплатить заказ бакcами.
        /// </summary>
        internal static string PaymentFailed {
            get {
                return ResourceManager.GetString("PaymentFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Запрос не был отправлен.
        /// </summary>
        internal static string RequestFailed {
            get {
                return ResourceManager.GetString("RequestFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Попросите гостя отсканировать карту..
        /// </summary>
        internal static string ScanGuestCard {
            get {
                return ResourceManager.GetString("ScanGuestCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Отправка данных о транзакции не удалась.
        /// </summary>
        internal static string TransactionRetryFailed {
            get {
                return ResourceManager.GetString("TransactionRetryFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Плагин не дает снять чек с оплатой бакcами.
        ///Удалите оплату бакcами.
        /// </summary>
        internal static string UncheckinDenied {
            get {
                return ResourceManager.GetString("UncheckinDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Не удалось выполнить запрос. Гость не определен.
        /// </summary>
        internal static string UndefinedGuest {
            get {
                return ResourceManager.GetString("UndefinedGuest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Ответ содержит ошибку.
        /// </summary>
        internal static string UnsuccessStatusCode {
            get {
                return ResourceManager.GetString("UnsuccessStatusCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Ошибка!.
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
