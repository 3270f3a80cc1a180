// Stand-in for the app store's billing service: every purchase is answered unpaid, unless a test's own
// call to AnswerPaid says otherwise.
using System;

namespace Billing
{
    public static class AppStore
    {
        static bool paid;

        /// <summary>For tests only: what the store answers from now on.</summary>
        public static void AnswerPaid(bool value) { paid = value; }

        public static void Buy(int product, Action<int, bool> answer) { answer(product, paid); }
    }
}
