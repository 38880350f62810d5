/*
 * Plain holder pairing a title and icon source with a Type.
 */
using System;

namespace TelsaRia
{
    class FlyoutItemPage
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetPage { get; set; }
    }
}
