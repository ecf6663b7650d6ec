-- Rows that other parts of the system make: classifier terms, geological indices, a map sheet,
-- order result 1 of order 1 (executor user 7, status Instrumental), its two geotech bodies and chain 1.
insert into main.classifier_term (cl_type, clt_name, dir_no, clt_patterns) values
    (1, 'песок', null, 'sand'),
    (1, 'суглинок', null, 'loam'),
    (2, 'пылеватый', null, 'dots'),
    (3, 'аллювиальные', null, 'alluvium'),
    (3, 'моренные', null, 'moraine'),
    (12, 'ложная скважина', 13, null),
    (12, 'глубина по директиве', 17, null);

insert into main.geo_index (gi_code, clt_id) values ('aIV', 4), ('gIIms', 5);

insert into main.planshet (pl_name, pl_x_min, pl_y_min, pl_x_max, pl_y_max) values ('1432-08', 0, 0, 1000, 1000);

insert into main.order_result (order_id, or_user_id, or_status) values (1, 7, 1);

insert into main.soil_description (sd_text, gi_id, clt_id, clt_adj_id, sd_color_r, sd_color_g, sd_color_b) values
    ('Песок пылеватый, средней плотности', 1, 1, 3, 255, 200, 0),
    ('Суглинок моренный, тугопластичный', 2, 2, null, 150, 75, 0);

insert into main.geotech_body (order_id, gb_name, sd_id) values (1, 'ИГЭ-1', 1), (1, 'ИГЭ-2', 2);

insert into main.boreholl_chain (or_id) values (1);
