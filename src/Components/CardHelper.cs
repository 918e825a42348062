/*
 * Keeps a shopping cart in the session as JSON under the "cart" key, mapping book id to quantity.
 * Adding reads, updates and rewrites the whole dictionary.
 */
using System.Collections.Generic;
using BookStore.Models;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace BookStore.Components
{
    public static class CardHelper
    {
        public static void AddProduct(HttpContext context, Book book)
        {
            var cartStr = context.Session.GetString("cart");
            var cart = new Dictionary<int, int>();

            // A missing or empty session value leaves the cart empty, so a first add stores {id:
            // 1}.
            if (!string.IsNullOrEmpty(cartStr))
                cart = JsonConvert.DeserializeObject<Dictionary<int, int>>(cartStr);
            if (cart.ContainsKey(book.Id))
            {
                cart[book.Id]++;
            }
            else
            {
                cart[book.Id] = 1;
            }
            // Changing the dictionary alone persists nothing, so it is reserialized and written
            // back.
            cartStr = JsonConvert.SerializeObject(cart);
            context.Session.SetString("cart", cartStr);
        }

        public static Dictionary<int, int>  GetAllProducts(HttpContext context)
        {
            var cartStr = context.Session.GetString("cart");

            if (!string.IsNullOrEmpty(cartStr))
            {
                var products = JsonConvert.DeserializeObject<Dictionary<int,int>>(cartStr);
                return products;
            }
            
            // With no stored cart, callers get an empty dictionary rather than null.
            return new Dictionary<int, int>();
        }
    }
}
