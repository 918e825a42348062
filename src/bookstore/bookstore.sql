-- Order page database for MariaDB (stands in for SQL Server): database dbo, table Books, and the site's user.
CREATE DATABASE IF NOT EXISTS dbo;
CREATE TABLE IF NOT EXISTS dbo.Books (
  Title VARCHAR(200) NOT NULL,
  Authors VARCHAR(200) NOT NULL,
  ISBN VARCHAR(20) NOT NULL PRIMARY KEY,
  HardcoverBuyPrice DECIMAL(8,2) NOT NULL,
  HardcoverRentPrice DECIMAL(8,2) NOT NULL,
  PaperbackBuyPrice DECIMAL(8,2) NOT NULL,
  PaperbackRentPrice DECIMAL(8,2) NOT NULL,
  QuantityBought INT NOT NULL DEFAULT 0,
  QuantityRented INT NOT NULL DEFAULT 0,
  TotalSales DECIMAL(10,2) NOT NULL DEFAULT 0
);
INSERT IGNORE INTO dbo.Books VALUES
  ('Calculus', 'James Stewart', '9781285740621', 120.00, 45.50, 85.00, 30.25, 0, 0, 0),
  ('Campbell Biology', 'Lisa Urry, Michael Cain', '9780134093413', 150.00, 55.00, 110.00, 40.00, 0, 0, 0),
  ('Principles of Economics', 'N. Gregory Mankiw', '9781305585126', 95.75, 35.00, 70.00, 25.50, 2, 0, 140.00),
  ('Introduction to Algorithms', 'Thomas Cormen, Charles Leiserson', '9780262033848', 99.99, 40.00, 75.00, 28.75, 0, 1, 40.00);
CREATE USER IF NOT EXISTS 'bookstore'@'127.0.0.1' IDENTIFIED BY 'bookstore';
GRANT SELECT, UPDATE ON dbo.* TO 'bookstore'@'127.0.0.1';
