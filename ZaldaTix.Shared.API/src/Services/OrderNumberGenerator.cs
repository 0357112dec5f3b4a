using ZaldaTix.Shared.Data.DataContexts;
using System;
using System.Linq;

namespace ZaldaTix.Shared.API.Services
{
    public class OrderNumberGenerator : IOrderNumberGenerator
    {
        private ApiContext _apiContext;

        private DefaultDbContext db { get; set; }

        public OrderNumberGenerator(DefaultDbContext dbContext, ApiContext apiContext)
        {
            _apiContext = apiContext;
            db = dbContext;
        }

        /// <summary>
        /// Builds "TEST{C|L}-yyMMddNNNNN": the sequence restarts at 1 on a new day and otherwise
        /// continues from the latest order by CreatedOn.
        /// </summary>
        public string GenerateOrderNo()
        {
            //Add check due to cloudapi not exist testmode
            string testMode = $"TEST{(_apiContext.IsCloudApi ? "C" : "L")}";

            var lastOrder = db.Orders.OrderByDescending(e => e.CreatedOn).Take(1).FirstOrDefault();
            var today = DateTime.UtcNow.ToString("yyMMdd");

            if (lastOrder == null)
            {
                return string.Format("{0}-{1}{2:D5}", testMode, today, 1);
            }

            var now = DateTime.UtcNow;
            var todayStaringDate = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Utc);

            // A last order created at or before UTC midnight belongs to a previous day (the date in
            // the number is the UTC date), so the sequence restarts at 00001.
            if (new DateTimeOffset(todayStaringDate) >= lastOrder.CreatedOn)
            {
                return string.Format("{0}-{1}{2:D5}", testMode, today, 1);
            }

            int lastOrderNo;
            // The counter is the last five characters, as written by D5.
            if (!int.TryParse(lastOrder.OrderNo.Substring(lastOrder.OrderNo.Length - 5), out lastOrderNo))
            {
                // A non-numeric suffix restarts the counter at 1 instead of throwing.
                lastOrderNo = 0;
            }

            return string.Format("{0}-{1}{2:D5}", testMode, today, lastOrderNo + 1);
        }
    }
}
